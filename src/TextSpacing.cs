/*
 * Widens the letter spacing of a UI Text by moving mesh vertices to the right. ModifyMesh splits
 * the text on newlines and uses Line to map each line to its range in a triangle stream of six
 * vertices per character. It shifts each character by _textSpacing times its position in the line,
 * then writes the result back into the four-vertex quads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Line
{
    int _startVertexIndex = 0;
    int _endVertexIndex = 0;
    int _vertexCount = 0;

    /// <summary>
    /// Each character takes six stream vertices; for example, Line(24, 3) covers 24 to 41, which is
    /// 18 vertices.
    /// </summary>
    public Line(int startVertexIndex, int length)
    {
        _startVertexIndex = startVertexIndex;
        _endVertexIndex = (length * 6 - 1) + startVertexIndex;
        _vertexCount = length * 6;
    }

    public int StartVertexIndex
    {
        get
        {
            return _startVertexIndex;
        }
    }

    public int EndVertexIndex
    {
        get
        {
            return _endVertexIndex;
        }
    }

    public int VertexCount
    {
        get
        {
            return _vertexCount;
        }
    }
}

[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
    public float _textSpacing = 1;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
        {
            return;
        }

        Text text = GetComponent<Text>();
        if (text == null)
        {
            Debug.LogError("Missing Text component");
            return;
        }

        List<UIVertex> verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        string[] lines = text.text.Split('\n');
        Line[] ln = new Line[lines.Length];
        // Every line except the last counts one extra character for the newline that ends it.
        for (int i = 0; i < ln.Length; i++)
        {
            if (i == 0)
            {
                ln[i] = new Line(0, lines[i].Length + 1);
            }
            else if (i > 0 && i < ln.Length - 1)
            {
                ln[i] = new Line(ln[i - 1].EndVertexIndex + 1, lines[i].Length + 1);
            }
            else
            {
                ln[i] = new Line(ln[i - 1].EndVertexIndex + 1, lines[i].Length);
            }
        }

        UIVertex vertex;
        for (int lineIndex = 0; lineIndex < ln.Length; lineIndex++)
        {
            // Starting six vertices in leaves the first character of each line where it is.
            for (int i = ln[lineIndex].StartVertexIndex + 6; i <= ln[lineIndex].EndVertexIndex; i++)
            {
                if (i < 0 || i >= verts.Count) continue;
                vertex = verts[i];
                vertex.position += new Vector3(_textSpacing * ((i - ln[lineIndex].StartVertexIndex) / 6), 0, 0);
                verts[i] = vertex;
                // Stream order per quad is 0,1,2,2,3,0, so stream slots 0 to 2 map to quad
                // vertices 0 to 2 and slot 4 maps to quad vertex 3; for example, i=10 writes quad
                // index 1*4+3=7.
                if (i % 6 <= 2)
                {
                    vh.SetUIVertex(vertex, i / 6 * 4 + i % 6);
                }
                if (i % 6 == 4)
                {
                    vh.SetUIVertex(vertex, i / 6 * 4 + i % 6 - 1);
                }
            }
        }
    }
}
