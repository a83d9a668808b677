/*
 * Each frame, copies the sprites, scales, labels and hover colour of the player's current
 * selectable into two icon and two label slots, or hides all of them when nothing is selected. It
 * then sets the layout's left padding and forces an immediate rebuild.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

public class HoveredSelectableUI : MonoBehaviour
{
    /// <summary>
    /// Update reads slots 0 and 1 of both arrays, so both must be assigned.
    /// </summary>
    public Image[] icons = new Image[2];
    public Text[] labels = new Text[2];

    public LayoutGroup layoutGroup;

    RectTransform _rectTransform;
    
    PlayerData _playerData;
    
   
    // Start is called before the first frame update
    void Start()
    {
        _playerData = Toolbox.Instance.Get<PlayerData>();
        _rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        Spaceship.Props.Selectable currentSelectable = _playerData.CurrentSelectable;

        if (currentSelectable)
        {
            // Set icons
            icons[0].sprite = currentSelectable.selectableData.sprite;
            icons[0].transform.localScale = currentSelectable.selectableData.spriteScale * Vector3.one;
            icons[1].sprite = currentSelectable.selectableData.secondSprite;
            icons[1].transform.localScale = currentSelectable.selectableData.secondSpriteScale * Vector3.one;
            
            // Set labels
            labels[0].text = currentSelectable.selectableData.label;
            labels[0].color = currentSelectable.selectableData.hoverColor;
            labels[1].text = currentSelectable.selectableData.secondLabel;
            labels[1].color = currentSelectable.selectableData.hoverColor;
            
            // Set visibility
            icons[0].enabled = icons[0].sprite;
            icons[1].enabled = icons[1].sprite;
            labels[0].enabled = true;
            labels[1].enabled = true;
        }
        else
        {
            icons[0].enabled = false;
            icons[1].enabled = false;
            labels[0].enabled = false;
            labels[1].enabled = false;
        }

        // The 50-unit left padding makes room for icons only when at least one is shown.
        layoutGroup.padding.left = icons[0].enabled || icons[1].enabled ? 50 : 0;
        
        // Rebuilding now keeps the panel size in step with label text changed this same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_rectTransform);
    }
}
