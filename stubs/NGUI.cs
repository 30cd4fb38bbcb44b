// Stand-in for the NGUI widgets that the scripts use: plain state, nothing is drawn.
using UnityEngine;

public class UITexture : MonoBehaviour
{
	public int height;
	public Color color;
}

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UIPanel : MonoBehaviour { }
