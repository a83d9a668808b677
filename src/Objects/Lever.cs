/*
 * Moves a lever between its starting local position and that position plus offset. The motion is
 * eased by a curve loaded from a ScriptableObject in Resources. Awake registers Up and Down with
 * the OldSelectable base. Each move rewrites both flags to match where the lever ends up. After
 * moving down, Up is true and Down false, and the reverse after moving up. Awake starts with Down
 * true, which fits a lever at its origin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Objects
{
    public class Lever : OldSelectable
    {
        [SerializeField] private float duration;

        private Vector3 posTarget;
        private Vector3 posOrigin;
        [SerializeField] private Vector3 offset;

        private AnimationCurve curve;
        public override void Awake()
        {
            base.Awake();
            AddFunctionSelectable(Up, false);
            AddFunctionSelectable(Down, true);
            posOrigin = transform.localPosition;
            // Both end points are captured once in Awake, from the position at that moment.
            posTarget = posOrigin + offset;
            // Needs an asset at this Resources path; its curve maps normalized time to blend
            // weight.
            ScriptableObjects.ObjectToMoveParameter move = Resources.Load<ScriptableObjects.ObjectToMoveParameter>("ScriptableObjects/ObjectToMoveParameter");
            curve = move.curve;

        }

        public override void Update()
        {
            base.Update();
        }

        void Up()
        {
            StartCoroutine(UpLever());
        }

        void Down()
        {
            StartCoroutine(DownLever());
        }

        IEnumerator UpLever()
        {
            float timer = 0f;
            // timer runs from 0 to 1 over duration seconds. For example, duration 0.5 at 60 frames
            // per second takes about 30 frames.
            while(timer < 1f)
            {
                float T = curve.Evaluate(timer);
                // Up blends from the offset position back to the origin.
                transform.localPosition = Vector3.Lerp(posTarget, posOrigin, T);

                timer += Time.deltaTime / duration;
                yield return null;
            }
            // Snaps to the exact end point, because the last curve sample is taken with timer
            // below 1.
            transform.localPosition = posOrigin;
            DictionaryBoolFunctions["Up"] = false;
            DictionaryBoolFunctions["Down"] = true;
        }

        IEnumerator DownLever()
        {
            float timer = 0f;
            while (timer < 1f)
            {
                float T = curve.Evaluate(timer);
                // Down blends from the origin to the offset position.
                transform.localPosition = Vector3.Lerp(posOrigin, posTarget, T);
                
                timer += Time.deltaTime / duration;
                yield return null;
            }
            transform.localPosition = posTarget;
            DictionaryBoolFunctions["Up"] = true;
            DictionaryBoolFunctions["Down"] = false;
        }

    }
}
