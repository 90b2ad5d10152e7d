/*
 * Loads card front, card back, card frame and main background art from Resources and hands out
 * sprites from them. SetSprite compares each requested name with the one last applied and reloads
 * only what changed. After the front, back or frame changes, the cards on an existing CardGround
 * are refreshed. The front atlas for settings and the background atlas are loaded once in Awake;
 * the others load only when SetSprite asks for them.
 */
using UnityEngine;

//图集管理，保存正面背面，普通、挑战
public class SpriteMgr : MonoBehaviour
{
    public static SpriteMgr instance;

    
    //静态加载，不会改变

    public UnityEngine.UI.RawImage mainBgH;
    public UnityEngine.UI.RawImage mainBgV;
    private Texture2D mainPageBg;
    private UnityEngine.U2D.SpriteAtlas mainPageBgAtlas;

    //前片图集
    private UnityEngine.U2D.SpriteAtlas frontAtlasForSettingAtlas; //为了在设置获取牌的资源预制体更方便一些

    private UnityEngine.U2D.SpriteAtlas frontAtlas;
    //卡背图集
    private UnityEngine.U2D.SpriteAtlas backAtlas;
    //卡牌边框
    private UnityEngine.U2D.SpriteAtlas frameAtlas;

    /// <summary>
    /// Names last applied. They start null, so the first SetSprite call with non-null names applies
    /// all four.
    /// </summary>
    private string curFrontAtlasName;
    private string curBackSpriteName ;
    private string curMainBgImageName ;
    private string curFrameAtlasName;
    //卡图目录
    string path = "Atlas/";
    private void Awake()
    {
        //default load from res
        
        frontAtlasForSettingAtlas = Resources.Load<UnityEngine.U2D.SpriteAtlas>(path + "front");
        mainPageBgAtlas = Resources.Load<UnityEngine.U2D.SpriteAtlas>(path + "mainPageBg");
        instance = this;
    }

    public void SetSprite(string frontAtlas, string backSprite, string mainBgImageName,string frameAtlasName)
    {
        if (curFrontAtlasName != frontAtlas)
        {
            LoadFrontAtlas(frontAtlas);
        }
        if (curBackSpriteName != backSprite)
        {
            SetCardBackSprite(backSprite);
        }
        if (curMainBgImageName != mainBgImageName)
        {
            SetMainPageBg(mainBgImageName);
        }
        if (curFrameAtlasName != frameAtlasName)
        {
            SetFrameAtlas(frameAtlasName);
        }
    }

    /// <summary>
    /// 找图集，根据设置模式 找不同图集加载牌面
    /// </summary>
    public void LoadFrontAtlas(string atlasName)
    {
        // atlasName is a path under Atlas/ in Resources.
        frontAtlas = Resources.Load<UnityEngine.U2D.SpriteAtlas>(path + atlasName);
        curFrontAtlasName = atlasName;

        ///为了返回主场景时无问题  需要刷新卡牌
        if(CardGround.instance)
            CardGround.instance.RefreshAllCardSprite();

    }
    /// <summary>
    /// 背面更换
    /// </summary>
    /// <param name="spriteName"></param>
    public void SetCardBackSprite(string spriteName)
    {
        // The back atlas is loaded once; changing the back only changes which sprite name
        // GetBackSprite looks up.
        if (backAtlas == null)
            backAtlas = Resources.Load<UnityEngine.U2D.SpriteAtlas>(path + "back");

        curBackSpriteName = spriteName;

        ///为了返回主场景时无问题  需要刷新卡牌
        if (CardGround.instance)
            CardGround.instance.RefreshAllCardSprite();
    }

    public void SetMainPageBg(string imageName)
    {
        // The same texture is shown on both mainBgH and mainBgV.
        mainPageBg = Resources.Load<Texture2D>("Texture/ManPageBg/" + imageName);
        curMainBgImageName = imageName;
        mainBgH.texture = mainPageBg;
        mainBgV.texture = mainPageBg;
    }

    public void SetFrameAtlas(string atlasName)
    {
        frameAtlas = Resources.Load<UnityEngine.U2D.SpriteAtlas>(path + atlasName);
        curFrameAtlasName = atlasName;

        ///为了返回主场景时无问题  需要刷新卡牌
        if ( CardGround.instance )
            CardGround.instance.RefreshFrameSprite();
    }

    public Sprite GetFrontSprite(string frontCard)
    {
        // Needs a prior LoadFrontAtlas call, made directly or through SetSprite.
        return frontAtlas.GetSprite(frontCard);
    }

    public Sprite GetBackSprite()
    {
        return backAtlas.GetSprite(curBackSpriteName);
    }

    public Sprite GetFrameSprite(string spriteName)
    {
        return frameAtlas.GetSprite(spriteName);
    }

    public Texture2D GetMainBgTexture()
    {
        return mainPageBg;
    }

    public Sprite[] GetAllBackSprite()
    {
        // The array is sized from spriteCount so that GetSprites fills every entry. It needs the
        // back atlas that SetCardBackSprite loads.
        Sprite[] sprites = new Sprite[backAtlas.spriteCount];
        backAtlas.GetSprites(sprites);
        return sprites;
    }

    public Sprite[] GetAllFrontSpriteForSetting()
    {
        Sprite[] sprites = new Sprite[frontAtlasForSettingAtlas.spriteCount];
        frontAtlasForSettingAtlas.GetSprites(sprites);
        return sprites;
    }

    public Sprite[] GetAllMainBgSprite()
    {
        Sprite[] sprites = new Sprite[mainPageBgAtlas.spriteCount];
        mainPageBgAtlas.GetSprites(sprites);
        return sprites;
    }

    public Sprite[] GetAllBorderSprite()
    {
        // Needs a frame atlas loaded by SetFrameAtlas.
        Sprite[] sprites = new Sprite[frameAtlas.spriteCount];
        frameAtlas.GetSprites(sprites);
        return sprites;
    }
}
