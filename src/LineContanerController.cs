/*
 * Draws a yellow polyline through the first numberOfPoints entries of points with immediate-mode
 * GL after the camera renders, in place of the parent LineRenderer, which Start switches off.
 */
using UnityEngine;

public class LineContanerController : MonoBehaviour {
    public Material lineMaterial;
    public Vector3[] points;
    public int numberOfPoints;

	void Start () {
        CreateLineMaterial();

        LineRenderer lineRenderer = GetComponentInParent<LineRenderer>();
        lineRenderer.enabled = false;
	}

    /// <summary>
    /// Unity calls OnPostRender only for scripts on a camera object, so this component must sit on
    /// one for the line to appear.
    /// </summary>
    void OnPostRender()
    {
        lineMaterial.SetPass(0);
        GL.Begin(GL.LINES);
        GL.Color(Color.yellow);
        // GL.LINES pairs vertices, so each segment sends both endpoints; numberOfPoints must not
        // exceed points.Length.
        for (int i = 0; i < numberOfPoints - 1; i++)
        {
            GL.Vertex3(points[i].x, points[i].y, points[i].z);
            GL.Vertex3(points[i + 1].x, points[i + 1].y, points[i + 1].z);
        }
        GL.End();
    }

    void CreateLineMaterial()
    {
        lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" + "SubShader { Pass { " + "   BindChannels { Bind \"Color\",color }" + "   Blend SrcAlpha OneMinusSrcAlpha" + " } } }");
        // HideAndDontSave keeps the runtime material and its shader out of the hierarchy and out
        // of saved scenes.
        lineMaterial.hideFlags = HideFlags.HideAndDontSave;
        lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
    }

}
