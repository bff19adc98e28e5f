/*
 * Inventory entry that places a tile object by drag and drop. It shows the item's sprite and
 * count, sizes the sprite to match how the object looks in the world, and records where the
 * object's origin lies on the sprite. Dragging moves a copy of the image with an outline whose
 * colour shows whether the Manager would accept the object at that point. A good drop places the
 * object and takes one from stock; a bad one glides the copy back in FixedUpdate. The entry is
 * visible only while the stock is above zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragDropObject : BaseItem, IBeginDragHandler, IDragHandler, IEndDragHandler {
	public Manager m;

	public Text countText;
	public Image baseImage;

	public GameObject controlBase;
	public Image controlImage;

	public bool scale = true;

	private Material material;
	private Vector2 originOffset;
	private Vector2 dragOffset;
	private Vector3 toPos;
	private Vector3[] corners = new Vector3[4];
	private Bounds b;
	/// <summary>
	/// The -1 makes the first Update write the count text.
	/// </summary>
	private int lastCount = -1;
	private bool returning, loaded;
	private Sprite lastSprite;
	private float borderSize;
	private float bz;

	void Update() {
		ItemValues i = ItemsAttrs.instance.get( this.name );
		int count = i.count;
		// Rewrites the text only when the count has changed.
		if (count != lastCount) {
			countText.text = "x" + count;
			lastCount = count;
		}

		updateSprite();

		if (controlImage != null) {
			controlImage.rectTransform.sizeDelta = baseImage.rectTransform.sizeDelta;
		}

		if (baseImage.sprite != lastSprite) {
			updateSprite();
			lastSprite = baseImage.sprite;
		}
	}

	private void updateSprite() {
		// Waits for a real sprite and keeps the earlier sizes and offset until one has loaded.
		if (baseImage.sprite == null || baseImage.sprite == ImageDynamicLoad.loadingSprite) {
			return;
		}

		ItemValues i = ItemsAttrs.instance.get( this.name );

		// Gives the sprite the same share of the canvas as it has of the camera's vertical view,
		// taking the smaller of the width and height ratios. For example, a 2-unit sprite with
		// orthographicSize 5 is 0.2 of the view; on a 1000-unit canvas with a 100-pixel sprite the
		// ratio is 1000 * 0.2 / 100 = 2.
		if (scale) {
			//ajust image size
			Vector2 spriteSize = baseImage.sprite.rect.size / baseImage.sprite.pixelsPerUnit;
			float vertical = Camera.main.orthographicSize * 2;
			Vector2 percent = spriteSize / vertical;
			Vector2 canvasSize = this.GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;
			Vector2 scaleRate = new Vector2(Screen.width / canvasSize.x, Screen.height / canvasSize.y);
			float value = Mathf.Min(canvasSize.x * percent.x / baseImage.sprite.rect.size.x, canvasSize.y * percent.y / baseImage.sprite.rect.size.y);
			baseImage.rectTransform.sizeDelta = baseImage.sprite.rect.size * value;
		}

		//ajust main size
		RectTransform main = this.GetComponent<RectTransform>();
		main.sizeDelta = new Vector2(baseImage.rectTransform.sizeDelta.x + countText.rectTransform.sizeDelta.x, main.sizeDelta.y);
		baseImage.rectTransform.localPosition = new Vector3(baseImage.rectTransform.sizeDelta.x * 0.5f, baseImage.rectTransform.localPosition.y, 0);
		countText.rectTransform.localPosition = new Vector3(baseImage.rectTransform.sizeDelta.x, countText.rectTransform.localPosition.y, 0);

		//ajust pivot
		TileObject o = i.o.GetComponent<TileObject>();
		Vector2 origin = Vector2.zero;

		origin = (o.getOriginPos() - o.rotations[0].o.GetComponentInChildren<SpriteRenderer>(true).transform.position) * baseImage.sprite.pixelsPerUnit;
		Vector2 spritePivot = baseImage.sprite.pivot - (baseImage.sprite.rect.size * 0.5f);
		originOffset = new Vector2((spritePivot.x + origin.x) / (baseImage.sprite.rect.width), (spritePivot.y + origin.y) / (baseImage.sprite.rect.height));
	}

	void FixedUpdate() {
		if (returning) {
			// The copy covers a third of the remaining distance each fixed step. Within 1 unit of
			// the original, the copy is destroyed and the original is shown again.
			controlImage.transform.position += (toPos - controlImage.transform.position) / 3f;
			if (Vector3.Distance(baseImage.transform.position, controlImage.transform.position) < 1) {
				baseImage.enabled = true;
				countText.enabled = true;
				Destroy(controlImage.gameObject);
				returning = false;
			}
			borderSize = 0;
		}

		if (material != null) {
			// Eases the outline width a tenth of the way toward its target each step.
			bz += (borderSize - bz) / 10;
			material.SetFloat("_BorderSize", bz);
		}
	}

	private void OnEnable() {
		ItemValues i = ItemsAttrs.instance.get(this.name);
		// Clearing the caches makes the immediate Update refresh the count and the sprite.
		lastCount = -1;
		lastSprite = null;
		baseImage.enabled = true;
		countText.enabled = true;
		baseImage.sprite = i.getSprite();
		Update();
	}

	private void OnDisable() {
		// Drops any copy still being dragged or returning.
		returning = false;
		if (controlImage != null) {
			Destroy(controlImage.gameObject);
		}
	}

	public void OnBeginDrag( PointerEventData eventData ) {
		// The drag moves a copy while the original and its count are hidden. The outline material
		// is created once and reused.
		controlImage = Instantiate(baseImage).GetComponent<Image>();
		controlImage.transform.SetParent(controlBase.transform, false);
		controlImage.transform.position = baseImage.transform.position;
		if (material == null) material = new Material(Shader.Find("UI/Default Outline"));
		controlImage.material = material;
		// Keeps the point the user grabbed under the pointer.
		dragOffset = eventData.position - (Vector2)controlImage.transform.position;
		Destroy(controlImage.GetComponent<ImageDynamicLoad>());
		baseImage.enabled = false;
		countText.enabled = false;
		toPos = baseImage.transform.position;

		if (this.area != null) {
			this.area.setActive(false);
		}

		bz = 0;
		borderSize = 0;
	}

	public void OnDrag( PointerEventData eventData ) {
		ItemValues i = ItemsAttrs.instance.get(this.name);
		controlImage.transform.position = eventData.position - dragOffset;
		// The object's origin in screen space, which is the point the Manager tests.
		Vector2 pos = ((Vector2)controlImage.transform.position + getOriginOffset());
		Debug.DrawRay(Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 1)), Vector3.one, Color.red);
		if (m.objectInside( i.o.GetComponent<TileObject>(), pos, i.o.GetComponent<TileObject>().layer)) {
			if (m.validObject( i.o.GetComponent<TileObject>(), pos, i.o.GetComponent<TileObject>().layer )) {
				material.SetColor("_BorderColor", m.values.itemDragValidColor);
			} else {
				material.SetColor("_BorderColor", m.values.itemDragInvalidColor);
			}
			// The outline appears only while the object is inside the Manager's area.
			borderSize = 1.5f;
		} else {
			borderSize = 0;
		}
	}

	public void OnEndDrag( PointerEventData eventData ) {
		ItemValues i = ItemsAttrs.instance.get(this.name);
		Vector2 pos = ((Vector2)controlImage.transform.position + getOriginOffset());
		Debug.DrawRay(Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 1)), Vector3.one, Color.red);
		// A successful placement takes one item from stock; otherwise the copy returns home.
		if (m.place( i.o.GetComponent<TileObject>(), pos, i.o.GetComponent<TileObject>().layer )) {
			i.add( -1, false, true );
			baseImage.enabled = true;
			countText.enabled = true;
			Destroy(controlImage.gameObject);
		} else {
			returning = true;
		}

		if (this.area != null) {
			this.area.setActive(true);
		}
	}

	private Vector2 getOriginOffset() {
		baseImage.rectTransform.GetWorldCorners(corners);

		// The negative-infinity size makes the starting bounds empty, so only the four corners
		// define it.
		b = new UnityEngine.Bounds(Vector3.zero, Vector3.one * float.NegativeInfinity);
		b.Encapsulate(corners[0]);
		b.Encapsulate(corners[1]);
		b.Encapsulate(corners[2]);
		b.Encapsulate(corners[3]);
		
		return new Vector2(originOffset.x * b.size.x, originOffset.y * b.size.y);
	}

	public override bool visible() {
		int count = ItemsAttrs.instance.get(this.name).count;
		// Entries with no stock left are hidden.
		return count > 0;
	}
}
