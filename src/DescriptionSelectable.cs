/*
 * Builds and drives a floating screen-space label for one OldSelectable. Init creates an overlay
 * canvas under the given object and fills this panel with a cursor image, a name text, one text
 * per registered function and one image per additional sprite. Update then places these each frame
 * at projected world offsets. When the selectable is visible and near, the panel scales up and the
 * name types out letter by letter, while function texts fade in, stack vertically and react to
 * GameData's cursor, calling UseFunction on click. Update relies on the arrays and selectable that
 * Init sets.
 */
using System;
using Data;
using UnityEngine;
using UnityEngine.UI;

public class DescriptionSelectable : MonoBehaviour
{
    GameData gameData;

    Camera mainCamera;
    OldSelectable selectable;

    Text[] textsFunctions;
    Image[] additionalImages;
    string targetName;
    /// <summary>
    /// Number of name characters currently revealed; kept as a float so it can grow with frame
    /// time.
    /// </summary>
    float sizeName = 0;

    /// <summary>
    /// Count of function texts whose alpha was nonzero at the start of this frame, used to centre
    /// the stacked texts.
    /// </summary>
    int nbFunctionsAvailables;

    void Start()
    {
        gameData = Toolbox.Instance.Get<GameData>();
        mainCamera = Camera.main;
    }

    public void Init(GameObject _gameObject, OldSelectable _selectable, Sprite _sprite, Font _font)
    {
        selectable = _selectable;
        selectable.description = this;
        // The panel takes the selectable's name, which targetName later copies as the text to type
        // out.
        name = _selectable.gameObject.name;

        GameObject canvasObj = new GameObject();
        canvasObj.name = "Canvas " + (_selectable.gameObject.name);
        canvasObj.transform.SetParent(_gameObject.transform);
        canvasObj.transform.SetAsFirstSibling();
        Canvas canvas = canvasObj.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // ~None turns on every additional shader channel.
        canvas.additionalShaderChannels = ~AdditionalCanvasShaderChannels.None;
        canvasObj.AddComponent<CanvasScaler>();
        canvasObj.AddComponent<GraphicRaycaster>();

        // The panel sits under the new canvas at zero scale, so it stays hidden until Update grows
        // it.
        transform.parent = canvas.transform;
        transform.localScale = Vector3.zero;

        Vector3 ScreenPos = Camera.main.WorldToScreenPoint(_selectable.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasObj.GetComponent<RectTransform>(), ScreenPos, null, out Vector2 LocalPos);
        // Only an initial placement; Update overwrites the position every frame with the projected
        // name point.
        transform.position = LocalPos;

        // Creation order matters: the cursor becomes child 0 and the name text child 1, which
        // Update finds with GetChild(1).
        GameObject cursorObj = new GameObject(name + " Cursor") {transform = {parent = transform}};
        Image cursorImage = cursorObj.AddComponent<Image>();
        cursorImage.sprite = _sprite;
        cursorImage.SetNativeSize();
        cursorImage.transform.localScale = Vector3.one;
        cursorImage.rectTransform.localPosition = Vector3.zero;

        GameObject textObj = new GameObject(name + " Text") {transform = {parent = transform}};
        Text text = textObj.AddComponent<Text>();
        // Starts empty; Update reveals targetName into it one character at a time.
        text.text = "";
        text.font = _font;
        text.fontSize = 35;
        text.horizontalOverflow = HorizontalWrapMode.Overflow;
        text.verticalOverflow = VerticalWrapMode.Overflow;
        text.alignment = TextAnchor.MiddleCenter;
        text.transform.localScale = Vector3.one;
        text.transform.localPosition = new Vector3(0, 40, 0);

        // One text per registered function, in ListFunctions order, so index i here is the same
        // index later passed to UseFunction.
        textsFunctions = new Text[_selectable.ListFunctions.Count];
        int i = 0;
        foreach (SelectableFunction action in _selectable.ListFunctions)
        {
            GameObject texteActionChosisableObj = new GameObject(name + " Text " + action.Method.Name) {transform = {parent = transform}};
            Text texteActionChosisable = texteActionChosisableObj.AddComponent<Text>();
            texteActionChosisable.text = action.Method.Name;
            texteActionChosisable.font = _font;
            texteActionChosisable.fontSize = 45;
            texteActionChosisable.horizontalOverflow = HorizontalWrapMode.Overflow;
            texteActionChosisable.verticalOverflow = VerticalWrapMode.Overflow;
            texteActionChosisable.alignment = TextAnchor.MiddleCenter;
            texteActionChosisable.transform.localScale = Vector3.one;
            // Hover is tested by hand in Update against the GameData cursor, so these texts do not
            // take raycasts.
            texteActionChosisable.raycastTarget = false;
        
        
            UnityEngine.UI.Outline outline = texteActionChosisableObj.AddComponent<UnityEngine.UI.Outline>();
            outline.effectColor = new Color(0f, 1f, 0f, 0.5f);
            outline.effectDistance = new Vector2(0.5f, 0.5f);

            // Estimates the label width by summing glyph advances scaled by fontSize/14; each
            // character is requested into the font texture first so GetCharacterInfo has data. For
            // example, an advance of 7 at size 45 adds (int)(7*45/14) = 22.
            int sizeX = 0;
            foreach (char c in texteActionChosisable.text)
            {
                _font.RequestCharactersInTexture(c.ToString());
                _font.GetCharacterInfo(c, out CharacterInfo characterInfo);
                sizeX += (int)(characterInfo.advance * (texteActionChosisable.fontSize/14f));
            }

            // Height is half the font size; the hover box in Update spans half this width and the
            // full height on each side of the text's position.
            texteActionChosisable.rectTransform.sizeDelta = new Vector2(sizeX, texteActionChosisable.fontSize / 2 );
            textsFunctions[i] = texteActionChosisable;
            i++;
        }

        targetName = gameObject.name;
        // One image per additional sprite. Update pairs image k with function text k, so an image
        // with no matching function is never positioned.
        additionalImages = new Image[_selectable.additionalSprites.Count];
        for (int k = 0; k < selectable.additionalSprites.Count; k++)
        {
            GameObject imageObj = new GameObject(name + " Additional Image " + k)
                {transform = {parent = transform}};
            Image image = imageObj.AddComponent<Image>();
            image.sprite = selectable.additionalSprites[k].sprite;
            image.rectTransform.sizeDelta = new Vector2(70, 70);
            image.transform.localScale = selectable.additionalSprites[k].scale * Vector3.one;
            additionalImages[k] = image;
        }
    }

    void Update()
    {
        Vector3 selectablePosition = selectable.transform.position;
        // Two projected anchors: the function stack centres on offsetFunctions and the panel
        // itself follows offsetName.
        Vector3 targetPosition = mainCamera.WorldToScreenPoint(selectablePosition + selectable.offsetFunctions);
        Vector3 namePosition = mainCamera.WorldToScreenPoint(selectablePosition + selectable.offsetName);

        if (selectable.IsVisible)
        {
            float distanceFromCamera = Vector3.Distance(mainCamera.transform.position, selectablePosition);
            
            float scaleDescription;

            // Within maximumObjectsDistance + 2 the panel grows toward scale 1; farther away it
            // shrinks toward 0. The name types out only once the scale is exactly 1 and the
            // distance is under the tighter + 1 limit, otherwise it erases.
            if (distanceFromCamera < gameData.maximumObjectsDistance + 2 )
            {
                scaleDescription = Mathf.Min(transform.localScale.x + Time.deltaTime * UIParameter.scaleDescriptionSpeed , 1);	
                // The exact comparison to 1 works because Mathf.Min clamps the scale to exactly 1
                // once it overshoots.
                if (Math.Abs(scaleDescription - 1f) < Mathf.Epsilon && distanceFromCamera < gameData.maximumObjectsDistance + 1 )
                {
                    // Clamped to targetName.Length so Substring stays in range; the int cast
                    // truncates, so sizeName 3.7 shows 3 characters.
                    sizeName = Mathf.Min(sizeName +  Time.deltaTime * UIParameter.sizeNameSpeed , targetName.Length);
                }
                else
                {
                    sizeName = Mathf.Max(sizeName - Time.deltaTime * UIParameter.sizeNameSpeed  ,0);
                }
                // Child 1 is the name text created in Init.
                transform.GetChild(1).GetComponent<Text>().text = targetName.Substring(0,(int)sizeName);
            }
            else
            {
                scaleDescription = Mathf.Max(transform.localScale.x - Time.deltaTime * UIParameter.scaleDescriptionSpeed , 0);
            }
            transform.localScale = new Vector3(scaleDescription, scaleDescription, scaleDescription);
            transform.position = namePosition;
            
            
            // Counts functions still showing from last frame's colours; this fixes the stack
            // height used to centre every text below.
            int count = 0;
            for (var i = 0; i < selectable.ListFunctions.Count; i++)
            {
                if (textsFunctions[i].color.a != 0)
                {
	            
                    count ++;
                }
            }

            nbFunctionsAvailables = count;
            if(selectable.FunctionsVisibles)
            {
                float tempCountAction = 0;
                for (var i = 0; i < selectable.ListFunctions.Count; i++)
                {
                    // A function shows only while its availability flag is true and at least one
                    // second has passed since the last UseFunction.
                    if (selectable.DictionaryBoolFunctions[selectable.ListFunctions[i].Method.Name] && selectable.timerFunctionsVisibles >= 1f)
                    {
                        Color colorAction = textsFunctions[i].color;
	            
                        colorAction.a = Mathf.Min(colorAction.a + Time.deltaTime*UIParameter.colorTextFunctionSpeed , 1);
                        textsFunctions[i].color = colorAction;

                        float height = textsFunctions[i].fontSize + 20;
                        // The subtracted offset is -(n*h/2) + k*h + h/2, where n is the visible
                        // count and k the slot. With fontSize 45, h is 65; for n = 2, slot 0 lands
                        // 32.5 above targetPosition and slot 1 lands 32.5 below.
                        textsFunctions[i].transform.position = targetPosition - new Vector3(0 ,-(nbFunctionsAvailables*height/2) + tempCountAction*height + height /2, 0);
	                    
                        // The cursor is shifted by half the screen size, so PosCursor is measured
                        // from the screen centre. The full-alpha test uses the alpha just raised
                        // above, so the small drop applied when not hovered does not block
                        // hovering on the next frame.
                        if (Math.Abs(colorAction.a - 1) <= Mathf.Epsilon && gameData.PosCursor.x + (Screen.width / 2) >= textsFunctions[i].transform.position.x - textsFunctions[i].rectTransform.sizeDelta.x / 2 && gameData.PosCursor.x + (Screen.width / 2) <= textsFunctions[i].transform.position.x + textsFunctions[i].rectTransform.sizeDelta.x / 2 && gameData.PosCursor.y + (Screen.height / 2) >= textsFunctions[i].transform.position.y - textsFunctions[i].rectTransform.sizeDelta.y && gameData.PosCursor.y + (Screen.height / 2) <= textsFunctions[i].transform.position.y + textsFunctions[i].rectTransform.sizeDelta.y)
                        {
                            // Hovered text brightens toward white at half the fade speed while
                            // keeping its alpha.
                            float colorhover = Mathf.Min(colorAction.r + Time.deltaTime*UIParameter.colorTextFunctionSpeed/2 , 1);
                            textsFunctions[i].color = new Color(colorhover, colorhover, colorhover, colorAction.a);

                            if (Input.GetMouseButtonDown(0))
                            {
                                // The clicked slot index matches ListFunctions, since
                                // textsFunctions was filled in the same order.
                                selectable.UseFunction(i);
                            }
                        }
                        else
                        {
                            // Not hovered: grey is lowered toward a floor of 0.4, and alpha is
                            // lowered by half a step but not below 0.6.
                            float colorhover = Mathf.Max(colorAction.r - Time.deltaTime*UIParameter.colorTextFunctionSpeed/2 , 0.4f);
                            float alphaFade = Mathf.Max(colorAction.a - Time.deltaTime*UIParameter.colorTextFunctionSpeed/2 ,0.6f);
                            textsFunctions[i].color = new Color(colorhover, colorhover, colorhover, alphaFade);
                        }
                
                        // Only texts with some alpha take a slot, so fully faded functions leave
                        // no gap in the stack.
                        if (colorAction.a != 0)
                        {
                            tempCountAction += 1;
                        }
                    }
                    else
                    {
                        // An unavailable function is still placed in the stack while it fades out,
                        // so it moves with the others.
                        float height = textsFunctions[i].fontSize + 20;
                        textsFunctions[i].transform.position = targetPosition - new Vector3(0 , -(nbFunctionsAvailables*height/2) + tempCountAction*height + height /2, 0);
	                    
                        Color colorAction = textsFunctions[i].color;
                        colorAction.a = Mathf.Max(colorAction.a - Time.deltaTime*UIParameter.colorTextFunctionSpeed , 0);
                        textsFunctions[i].color = colorAction;

                        if (colorAction.a != 0)
                        {
                            tempCountAction += 1;
                        }
                    }

                    // Additional image i copies the colour of function text i and sits 110 units
                    // to its left; a function with no image is skipped.
                    Image imageTemp = additionalImages.Length > i ? additionalImages[i] : null;
                    if (imageTemp != null)
                    {
                        imageTemp.color = textsFunctions[i].color;
                        imageTemp.transform.position = textsFunctions[i].transform.position + Vector3.left * 110;
                    }
                }
            }
            else
            {
                // With functions hidden, every text fades out while keeping its stack position.
                float tempCountAction = 0;
                for (var i = 0; i < selectable.ListFunctions.Count; i++)
                {
                    Color colorAction = textsFunctions[i].color;
                    colorAction.a = Mathf.Max(colorAction.a - Time.deltaTime*UIParameter.colorTextFunctionSpeed , 0);
                    textsFunctions[i].color = colorAction;
	            
                    float height = textsFunctions[i].fontSize + 20;
                    textsFunctions[i].transform.position = targetPosition - new Vector3(0 ,-(nbFunctionsAvailables*height/2) + tempCountAction*height + height /2, 0);

                    if (colorAction.a != 0)
                    {
                        tempCountAction += 1;
                    }

                    Image imageTemp = additionalImages.Length > i ? additionalImages[i] : null;
                    if (imageTemp != null)
                    {
                        imageTemp.color = textsFunctions[i].color;
                        imageTemp.transform.position = textsFunctions[i].transform.position + Vector3.left * 110;
                    }
                }

            }
        }
        else
        {
            // When the selectable is not visible, the panel shrinks and the name erases whatever
            // the distance.
            float scaleDescription = Mathf.Max(transform.localScale.x - Time.deltaTime * UIParameter.scaleDescriptionSpeed , 0);
            transform.localScale = new Vector3(scaleDescription, scaleDescription, scaleDescription);
            transform.position = namePosition;
            
            sizeName = Mathf.Max(sizeName - Time.deltaTime * UIParameter.sizeNameSpeed  ,0);
            transform.GetChild(1).GetComponent<Text>().text = targetName.Substring(0,(int)sizeName);

        }

        for (int i = 0; i < additionalImages.Length; i++)
        {
            // Runs whether or not the selectable is visible; Init made the two arrays the same
            // length, so the indexes line up.
            additionalImages[i].enabled = !selectable.additionalSprites[i].disabled;
        }
    }
}
