/*
 * Builds and animates a floating label for one item. Init creates a screen-space overlay canvas
 * under the given object, moves this component under it, and adds a cursor image and a name text.
 * Update then keeps the label on the item's screen position. The label grows in as the camera
 * nears a visible item and shrinks otherwise. Once it is fully grown, the name is typed out one
 * character at a time, then erased. Init must run before the first Update, because a null item
 * makes Update destroy the parent canvas.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

public class DescriptionItem : MonoBehaviour
{
    private GameData gameData;
    private Camera mainCamera;
    private OldItem item;
    private string targetName;
    /// <summary>
    /// Number of name characters currently shown. It is kept as a float so that small per-frame
    /// growth adds up, and it is truncated when used as a Substring length.
    /// </summary>
    private float sizeName;

    private void Start()
    {
        this.gameData = Singleton<Toolbox>.Instance.Get<GameData>();
        this.mainCamera = Camera.main;
    }

    public void Init(GameObject _gameObject, OldItem _item, Sprite _sprite, Font _font)
    {
        this.item = _item;
        // Renaming this object also sets targetName at the end of Init, which is the text typed
        // out in Update.
        this.name = _item.gameObject.name;

        // - Base canvas
        GameObject baseCanvasGO = new GameObject()
        {
            name = "Canvas " + _item.gameObject.name
        };
        baseCanvasGO.transform.SetParent(_gameObject.transform);
        baseCanvasGO.transform.SetAsFirstSibling();

        Canvas baseCanvas = baseCanvasGO.AddComponent<Canvas>();
        baseCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // Inverting None switches on every additional shader channel flag.
        baseCanvas.additionalShaderChannels = ~AdditionalCanvasShaderChannels.None;

        baseCanvasGO.AddComponent<CanvasScaler>();
        baseCanvasGO.AddComponent<GraphicRaycaster>();

        // - Main component
        this.transform.parent = baseCanvas.transform;
        // Starts invisible at zero scale; Update grows it toward 1.
        this.transform.localScale = Vector3.zero;

        Vector3 itemScreenPosition = Camera.main.WorldToScreenPoint(_item.transform.position);
        // The null camera is what this call takes for an overlay canvas, where screen points map
        // without a camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(baseCanvasGO.GetComponent<RectTransform>(), itemScreenPosition, null, out Vector2 canvasPosition);
        this.transform.position = canvasPosition;

        // - Cursor
        GameObject cursorGO = new GameObject(this.name + " Cursor");
        cursorGO.transform.parent = this.transform;

        Image cursorImage = cursorGO.AddComponent<Image>();
        cursorImage.sprite = _sprite;
        cursorImage.SetNativeSize();
        cursorGO.transform.localScale = Vector3.one;
        cursorImage.rectTransform.localPosition = Vector3.zero;

        // - Text
        GameObject textGO = new GameObject(this.name + " Text");
        textGO.transform.parent = this.transform;

        Text nameText = textGO.AddComponent<Text>();
        nameText.text = "";
        nameText.font = _font;
        nameText.fontSize = 35;
        nameText.horizontalOverflow = HorizontalWrapMode.Overflow;
        nameText.verticalOverflow = VerticalWrapMode.Overflow;
        nameText.alignment = TextAnchor.MiddleCenter;
        textGO.transform.localScale = Vector3.one;
        textGO.transform.localPosition = new Vector3(0.0f, 40.0f, 0.0f);

        this.targetName = this.gameObject.name;
    }

    private void Update()
    {
        // Unity reports a destroyed item as null, so the whole label canvas is removed with it.
        if (this.item == null)
            DestroyImmediate(transform.parent.gameObject);
        else
        {
            Vector3 itemPosition = this.item.transform.position;
            Vector3 targetScreenPosition = this.mainCamera.WorldToScreenPoint(itemPosition + this.item.offsetName);
            if (this.item.IsVisible)
            {
                float distance = Vector3.Distance(this.mainCamera.transform.position, itemPosition);
                float size;
                // The box appears within two units beyond maximumObjectsDistance, but the name
                // types only within one unit. With a distance of 10, the box shows under 12 and
                // the name under 11.
                if (distance < this.gameData.maximumObjectsDistance + 2.0f)
                {
                    size = Mathf.Min(this.transform.localScale.x + Time.deltaTime * UIParameter.scaleDescriptionSpeed, 1.0f);

                    // Name growth starts only once Mathf.Min has clamped the scale to exactly 1.
                    if (System.Math.Abs(size - 1.0f) < Mathf.Epsilon && distance < this.gameData.maximumObjectsDistance + 1.0f)
                        this.sizeName = Mathf.Min(this.sizeName + Time.deltaTime * UIParameter.sizeNameSpeed, this.targetName.Length);
                    else
                        this.sizeName = Mathf.Max(this.sizeName - Time.deltaTime * UIParameter.sizeNameSpeed, 0.0f);
                    // With targetName "Lever" and sizeName 2.7, the cast truncates to 2 and the
                    // text shows "Le".
                    this.transform.GetChild(1).GetComponent<Text>().text = this.targetName.Substring(0, (int)this.sizeName);
                }
                else
                    size = Mathf.Max(this.transform.localScale.x - Time.deltaTime * UIParameter.scaleDescriptionSpeed, 0.0f);
                this.transform.localScale = new Vector3(size, size, size);
                this.transform.position = targetScreenPosition;
            }
            else
            {
                // A hidden item shrinks the label and erases the name together, with no distance
                // check.
                float size = Mathf.Max(this.transform.localScale.x - Time.deltaTime * UIParameter.scaleDescriptionSpeed, 0.0f);
                this.transform.localScale = new Vector3(size, size, size);
                this.transform.position = targetScreenPosition;
                this.sizeName = Mathf.Max(this.sizeName - Time.deltaTime * UIParameter.sizeNameSpeed, 0.0f);
                this.transform.GetChild(1).GetComponent<Text>().text = this.targetName.Substring(0, (int)this.sizeName);
            }
        }
    }
}
