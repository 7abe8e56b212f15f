/*
 * While checkOBJ is active in the hierarchy, copies the child rect's height into the layout
 * element's preferred and minimum height every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateSize : MonoBehaviour
{
	public LayoutElement myElement;
	public RectTransform myChilder;
	public GameObject checkOBJ;

	private void Update()
	{
		if (this.checkOBJ.activeInHierarchy)
		{
			this.SetSize();
		}
	}

	public void SetSize()
	{
		this.myElement.preferredHeight = this.myChilder.rect.size.y;
		this.myElement.minHeight = this.myChilder.rect.size.y;
	}
}
