// Small working replacement for the mini-map package's bl_MiniMapItem (not that package): an item
// makes its icon from GraphicPrefab at Start, and DestroyItem removes the icon and the item.
using UnityEngine;

public enum ItemEffect
{
	None
}

public class bl_MiniMapItem : MonoBehaviour
{
	public GameObject GraphicPrefab;
	public Sprite Icon;
	public float Size;
	public bool OffScreen;
	public bool isInteractable;
	public float BorderOffScreen;
	public float OffScreenSize;
	public ItemEffect m_Effect;

	GameObject graphic;
	bool isRemoved;

	void Start()
	{
		graphic = Instantiate(GraphicPrefab);
	}

	/// <summary>A second call does nothing.</summary>
	public void DestroyItem(bool immediate)
	{
		if (isRemoved)
		{
			return;
		}
		isRemoved = true;
		if (graphic != null)
		{
			Destroy(graphic);
		}
		Destroy(this);
	}
}
