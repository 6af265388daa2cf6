/*
 * UI Graphic that draws nothing and ignores dirty marks, giving only a raycast area.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaycastTarget : Graphic {

	public override void SetMaterialDirty() { return; }
	public override void SetVerticesDirty() { return; }
	
	protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
}
