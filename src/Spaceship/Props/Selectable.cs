/*
 * Base for objects the player can point at. Start gives every child renderer an Outline, collects
 * the outlines, hides them, and caches the main camera and GameData. Each Update fades the
 * outlines with camera distance and colors them with hoverColor while hovered, defaultColor
 * otherwise. Shine and Unshine set the hovered flag, OnDisable hides the outlines, and OnEnable
 * gathers them again.
 */
using Data;
using UnityEngine;
using UnityEngine.Events;


namespace Spaceship.Props
{
    using Outline = Outline.Outline;

    public class Selectable : MonoBehaviour
    {
        [System.Serializable]
        public struct SelectableData
        {
            [Header("First Line")]
            public Sprite sprite;
            public float spriteScale;
            public string label;
            [Header("Second Line")]
            public Sprite secondSprite;
            public float secondSpriteScale;
            public string secondLabel;
            [Header("Color")]
            public Color defaultColor;
            public Color hoverColor;
            [Header("Events")]
            public UnityEvent onLeftClick;
            public UnityEvent onRightClick;
            [Header("Behavior")]
            public bool enableWhenObserving;
        }
        
        protected Outline[] Outlines;
        protected Camera MainCamera;
        protected GameData GameData;

        /// <summary>
        /// Emplacement, Lever and ButtonMachine overwrite hoverColor while running. Update reads it
        /// every frame, so a change shows on the next frame.
        /// </summary>
        public SelectableData selectableData = new SelectableData
        {
            spriteScale = 1.0f,
            secondSpriteScale = 1.0f,
            label = "Ouvrir",
            defaultColor = Color.white,
            hoverColor = Color.green
        };

        private bool _hovered;
        
        protected virtual void Start()
        {
            foreach (var mr in GetComponentsInChildren<Renderer>())
            {
                // Adding an Outline only where one is missing keeps one Outline per renderer
                // object.
                if (!mr.gameObject.TryGetComponent<Outline>(out _))
                {
                    mr.gameObject.AddComponent<Outline>();
                }
            }
            Outlines = GetComponentsInChildren<Outline>();
            
            foreach (var currentOutline in Outlines)
            {
                currentOutline.alpha = 0;
                currentOutline.color = selectableData.defaultColor;
            }
            
            MainCamera = Camera.main;
            GameData = Singleton<Toolbox>.Instance.Get<GameData>();
        }

        protected virtual void Reset()
        {
            // Reset runs in the editor when the component is added or reset, and gives both click
            // events empty listener lists.
            selectableData.onLeftClick = new UnityEvent();
            selectableData.onRightClick = new UnityEvent();
        }

        protected virtual void Update()
        {
            var distance = Vector3.Distance(transform.position, MainCamera.transform.position);
            // With maximumObjectsDistance 5, closeDist is 4. At 4 units or closer alpha is 1, at 5
            // units it is 0.5, and from 6 units on it is 0.
            var closeDist = GameData.maximumObjectsDistance * 0.8f;

            float alpha = 1 - Mathf.Clamp((distance - closeDist) / 2f, 0, 1); // alpha remaps distance from (close, close + 2) to (1.0, 0.0)
            foreach (var currentOutline in Outlines)
            {
                currentOutline.color = _hovered ? selectableData.hoverColor : selectableData.defaultColor;
                currentOutline.alpha = alpha;
            }
        }
        
        public virtual void Shine()
        {
            foreach (var currentOutline in Outlines)
                currentOutline.color = selectableData.hoverColor;

            _hovered = true;
        }

        public virtual void Unshine()
        {
            foreach (var currentOutline in Outlines)
                currentOutline.color = selectableData.defaultColor;
            _hovered = false;
        }

        protected virtual void OnDisable()
        {
            Unshine();
            foreach (var currentOutline in Outlines)
                currentOutline.alpha = 0;
        }

        protected virtual void OnEnable()
        {
            // OnEnable runs before Start, so Outlines already exists when OnDisable runs. Start
            // collects the outlines again after adding any that are missing.
            Outlines = GetComponentsInChildren<Outline>();
        }

        public void PrintDebug(string text)
        {
            Debug.Log(text);
        }
    }
}
