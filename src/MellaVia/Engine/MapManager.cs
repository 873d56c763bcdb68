using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// The map page: shown for a look (left with the back button), or for travel (left by
    /// confirming a chosen location).
    /// </summary>
    public class MapManager : MonoBehaviour
    {
        public MapLocationDecriptionUI LocationDescription;
        /// <summary>
        /// Lies on the description panel, so it is seen only once a location is chosen.
        /// </summary>
        public GameObject ConfirmButton;
        public GameObject BackButton;

        public void MapJustShow()
        {
            Open(false);
        }

        public void MapStart()
        {
            Open(true);
        }

        private void Open(bool travel)
        {
            LocationDescription.Hide();
            ConfirmButton.SetActive(travel);
            BackButton.SetActive(!travel);
        }

        public void ChooseLocation(MapElement location)
        {
            LocationDescription.DisplayLocationDescription(PersistentSingleton<LocalizationService>.Instance.GetTextByKey(location.DescriptionKey), location.TimeCost);
        }

        public void ConfirmTravel()
        {
            EventManager.TriggerEvent("MapStopped");
        }
    }
}
