// Stand-in for UnityEngine's yield instructions, AsyncOperation/ResourceRequest and SceneManager.
using System;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public virtual bool isDone => done;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly int frame = Time.frameCount;
        internal Object loaded;
        public Object asset => loaded;
        /// <summary>
        /// Here isDone turns true on any later frame, whatever the load did, whereas Unity's
        /// request stays not done until the asset has actually loaded.
        /// </summary>
        public override bool isDone => Time.frameCount > frame;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Unity loads a scene at the end of the frame that asks for it.
        public static void LoadScene(int index) => Engine.RequestScene(Engine.SceneNames[index]);
        public static void LoadScene(string name) => Engine.RequestScene(name);
        public static AsyncOperation LoadSceneAsync(int index) => Engine.RequestSceneAsync(index);
    }
}
