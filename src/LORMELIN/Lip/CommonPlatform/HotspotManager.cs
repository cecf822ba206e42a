/*
 * Shows one group of hotspots at a time. Start collects the Hotspot components under this object.
 * ShowHotspot activates those of the current type whose direct parent is parentGameObject and
 * deactivates every other one, and HideAllHotspot deactivates them all. Before Start runs, the
 * list is null and both calls do nothing.
 */
using UnityEngine;

namespace LORMELIN.Lip.CommonPlatform
{
    public class HotspotManager : MonoBehaviour
    {
        private Hotspot[] hotspots;
        private HotspotType m_HotspotType;
        private GameObject parentGameObject;
        public GameObject rackBody;

        public HotspotType mHotspotType
        {
            get
            {
                return m_HotspotType;
            }
            set
            {
                m_HotspotType = value;
            }
        }

        public GameObject mParentGameObject
        {
            get
            {
                return parentGameObject;
            }
            set
            {
                parentGameObject = value;
            }
        }

        void Awake()
        {
        }

        void Start()
        {
            // GetComponentsInChildren without its includeInactive argument skips inactive objects,
            // so a hotspot that is inactive at Start is never managed; this object itself is
            // searched as well.
            hotspots = gameObject.GetComponentsInChildren<Hotspot>();
            // An assigned rackBody replaces any parent set through mParentGameObject before Start.
            if (rackBody != null)
            {
                parentGameObject = rackBody;
            }

        }

        void Update()
        {

        }

        public void ShowHotspot(bool isShow)
        {
            if (hotspots != null)
            {
                for (int i = 0; i < hotspots.Length; i++)
                {
                    // parentGameObject must be set before this runs; matching is on the immediate
                    // parent only, so hotspots nested deeper under parentGameObject are hidden.
                    if (hotspots[i].hotspotType == m_HotspotType && hotspots[i].transform.parent == parentGameObject.transform)
                    {
                        Debug.Log(hotspots[i].gameObject.name);
                        if (!hotspots[i].gameObject.activeSelf)
                        {
                            hotspots[i].gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        hotspots[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        public void HideAllHotspot()
        {
            Debug.Log("HideAllHotspot");
            if (hotspots != null)
            {
                for (int i = 0; i < hotspots.Length; i++)
                {
                    hotspots[i].gameObject.SetActive(false);

                }
            }
        }
    }
}
