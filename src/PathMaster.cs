/*
 * Draws a line through PathNode waypoints under this object, at runtime with a LineRenderer and in
 * the editor with gizmos. Nodes come from children in hierarchy order unless preChoosePath keeps
 * the array set in the Inspector. Start creates and styles the renderer and places the points;
 * ReDraw repeats the gradient and point placement, and runs every frame when isBossLine is set so
 * the line follows moving nodes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PathMaster : MonoBehaviour
{
    [SerializeField] public PathNode[] nodes;
    [SerializeField] private Material material;
    [SerializeField] private bool preChoosePath;


    [SerializeField] Color c1 = Color.yellow;
    [SerializeField] Color c2 = Color.red;
    [SerializeField] float widthMultiplier = 0.2f;

    private LineRenderer _linerend;

    [SerializeField] public bool isBossLine = false;

    void Start()
    {
        if (!preChoosePath)
            nodes = GetComponentsInChildren<PathNode>();

        // The renderer is only created here, so ReDraw needs Start to have run first.
        _linerend = gameObject.AddComponent(typeof(LineRenderer)) as LineRenderer;
        // Default material, replaced below when one is assigned, in which case its texture tiles
        // along the line.
        _linerend.material = new Material(Shader.Find("Legacy Shaders/Particles/Additive"));
        _linerend.widthMultiplier = widthMultiplier;
        _linerend.positionCount = nodes.Length;
        _linerend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        _linerend.receiveShadows = false;

        if (material != null)
        {
            _linerend.material = material;
            _linerend.textureMode = LineTextureMode.Tile;
        }
        Gradient colorGradient = new Gradient();
        // Colour and alpha fade from c1 at the first node to c2 at the last.
        colorGradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(c1, 0.0f), new GradientColorKey(c2, 1.0f) },
            new GradientAlphaKey[] { new GradientAlphaKey(c1.a, 0.0f), new GradientAlphaKey(c2.a, 1.0f) }
        );

        _linerend.colorGradient = colorGradient;

        _linerend.numCornerVertices = 1;

        for (int i = 0; i < nodes.Length; i++)
        {
            _linerend.SetPosition(i, nodes[i].transform.position);
        }
    }

    private void Update()
    {
        if (isBossLine)
        {
            ReDraw();
        }
    }

    public void ReDraw()
    {
        if (!preChoosePath)
            nodes = GetComponentsInChildren<PathNode>();
        Gradient colorGradient = new Gradient();
        colorGradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(c1, 0.0f), new GradientColorKey(c2, 1.0f) },
            new GradientAlphaKey[] { new GradientAlphaKey(c1.a, 0.0f), new GradientAlphaKey(c2.a, 1.0f) }
        );

        _linerend.colorGradient = colorGradient;
        for (int i = 0; i < nodes.Length; i++)
        {
            _linerend.SetPosition(i, nodes[i].transform.position);
        }
    }

    void OnDrawGizmos()
    {
        if (!preChoosePath)
            nodes = GetComponentsInChildren<PathNode>();

        // Draws one segment per consecutive pair; with fewer than two nodes nothing is drawn.
        for (int i = 0; i < nodes.Length - 1; i++)
        {
            Gizmos.color = c1;

            Gizmos.DrawLine(nodes[i].transform.position, nodes[i + 1].transform.position);
        }
    }
}
