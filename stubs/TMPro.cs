// Stand-in for TextMesh Pro (TMPro): a text label component with text and colour; nothing is drawn.
using UnityEngine;

namespace TMPro {
	public class TextMeshPro : Component {
		public string text = "";
		public Color color = Color.white;
	}
}
