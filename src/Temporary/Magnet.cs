/*
 * Holds one Magnetizable at teleportPosition. While empty, each frame it grabs the first candidate
 * within minDistance, taken from every Magnetizable in the scene or from the magnetized list,
 * optionally filtered by tag. A left click whose ray hits the magnet within 10 units does one of
 * two things. With nothing held and an "AccessCard" in the inventory, it spawns a card copy to
 * hold. With something held and allowTakeBack set, it marks the inventory card encoded, releases
 * and destroys the held object, and removes this component.
 */
using System.Collections.Generic;
using System.Linq;
using Inspector;
using JetBrains.Annotations;
using Objects;
using UnityEngine;

namespace Temporary
{
    public class Magnet : MonoBehaviour
    {
        [Header("Object Range")]
        public bool useAllMagnetizables;
        [ConditionalHide("useAllMagnetizables", true)]
        public List<Magnetizable> magnetized;

        [Tooltip("If empty, all objects will be able to be magnetized")]
        public string magnetizedSearchTag;

        public Transform teleportPosition;

        [Header("Magnet")]
        public float minDistance = 1.2f;
        public bool allowTakeBack = true;

        [CanBeNull]
        public Magnetizable GrabbedObject { get; private set; }

        [Header("Temporary")]
        public GameObject accessCardPrefab;
        
        private void Update()
        {
            var cameraT = Camera.main.transform;

            if (Input.GetMouseButtonDown(0))
            {
                // IsChildOf is also true for the magnet's own transform, so clicks on its own
                // collider count.
                if (Physics.Raycast(cameraT.position, cameraT.forward, out var hit, 10) && hit.collider.transform.IsChildOf(transform))
                {
                    if (!GrabbedObject)
                    {
                        if (Data.Singleton<Data.Toolbox>.Instance.Get<Data.InventoryData>().CheckItem("AccessCard"))
                        {
                            var go = Instantiate(accessCardPrefab);
                            // The spawned copy loses its AccessCard component and gains a
                            // Magnetizable so the magnet can grab it.
                            Destroy(go.GetComponent<AccessCard>());
                            Grab(go.AddComponent<Magnetizable>());
                            return;
                        }
                    }
                    else if (allowTakeBack)
                    {
                        // Kept in a local because ReleaseGrabbed sets GrabbedObject to null.
                        var grabbedObject = GrabbedObject;
                        Data.Singleton<Data.Toolbox>.Instance.Get<Data.InventoryData>().SetAccessCardEncoded(true);
                        ReleaseGrabbed();
                        Destroy(grabbedObject.gameObject);
                        // Destroys only this Magnet component, so the magnet no longer handles
                        // clicks or scans. Its GameObject stays.
                        Destroy(this);
                    }
                    return;
                }
            }

            if (GrabbedObject) return;

            var magnetizables = useAllMagnetizables ? FindObjectsOfType<Magnetizable>() : magnetized.ToArray();

            if (magnetizedSearchTag.Length > 0)
                magnetizables = magnetizables.Where(magnetizable => magnetizable.tag == magnetizedSearchTag).ToArray();

            foreach (var magnetizable in magnetizables)
            {
                // Only the first object scanned in range is grabbed; the magnet holds a single one.
                if (!GrabbedObject && Vector3.Distance(magnetizable.transform.position, transform.position) < minDistance)
                    Grab(magnetizable);
            }
        }

        public void Grab([NotNull] Magnetizable magnetizable)
        {
            magnetizable.Grabber = this;
            
            var t = magnetizable.transform;
            
            t.parent = teleportPosition;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            
            // OnGrab fires before GrabbedObject is assigned, so handlers still see the previous
            // value.
            OnGrab?.Invoke(magnetizable);
            
            GrabbedObject = magnetizable;
        }

        public event GrabCallback OnGrab;
        public event GrabCallback OnReleaseGrabbed;

        public void ReleaseGrabbed()
        {
            // Unity's null check also treats a destroyed object as null.
            if (GrabbedObject == null) return;
            
            GrabbedObject.transform.parent = null;
            GrabbedObject.Grabber = null;
            
            // The event fires while GrabbedObject still refers to the released object.
            OnReleaseGrabbed?.Invoke(GrabbedObject);
            
            GrabbedObject = null;
        }

        public delegate void GrabCallback(Magnetizable grabbed);
    }

    public class Magnetizable : MonoBehaviour
    {
        public Magnet Grabber { get; set; }

        public void Release()
        {
            if (!Grabber) return;
            
            // Grab sets both links, so releasing through the grabber frees this object.
            Grabber.ReleaseGrabbed();
            Grabber = null;
        }
    }
}
