/*
 * Builds the map page around a MapManager that must already be a child of the scene. A header
 * MapButton starts the map, and two clickable locations pass themselves to ChooseLocation. The
 * description panel and the confirm and back buttons are handed to that MapManager.
 */
using MellaVia.Engine;
using UnityEngine;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// The map page: two locations, the description panel (with the travel confirm), the back
        /// button, and the header's map button.
        /// </summary>
        static partial void BuildMap(Transform scene, GameManager gameManager)
        {
            MapManager mapManager = null;
            // Searches the scene's direct children by name; if several are named MapManager, the
            // last one wins.
            for (int i = 0; i < scene.childCount; i++)
                if (scene.GetChild(i).name == "MapManager") mapManager = scene.GetChild(i).GetComponent<MapManager>();
            Transform page = _managerUI.Pages[(int)ManagerUI.MainPages.Map].transform;
            // Placed under the same header parent as the character screen's button.
            Button("MapButton", _managerUI.HealthText.transform.parent, gameManager.StartMapByPlayer);

            // Tavern costs 2 time units and Church costs 0.
            MapLocation("MapTavern", page, mapManager, "Map_Tavern_Description", 2);
            MapLocation("MapChurch", page, mapManager, "Map_Church_Description", 0);

            GameObject panel = Add("MapLocationDescription", page);
            MapLocationDecriptionUI description = panel.AddComponent<MapLocationDecriptionUI>();
            description.LocationActivityDescription = Text("LocationActivityDescription", panel.transform);
            description.LocationTimeCostBlock = Add("LocationTimeCostBlock", panel.transform);
            description.UILabelLocTimeCost = Text("UILabelLocTimeCost", description.LocationTimeCostBlock.transform);
            description.LocationTimeCost = Text("LocationTimeCost", description.LocationTimeCostBlock.transform);
            mapManager.LocationDescription = description;
            mapManager.ConfirmButton = Button("MapConfirm", panel.transform, mapManager.ConfirmTravel).gameObject;
            mapManager.BackButton = Button("MapBack", page, gameManager.StartDialogue).gameObject;
        }

        static void MapLocation(string name, Transform page, MapManager mapManager, string descriptionKey, int timeCost)
        {
            MapElement location = Add(name, page).AddComponent<MapElement>();
            location.DescriptionKey = descriptionKey;
            location.TimeCost = timeCost;
            // The lambda captures this call's location, so each button passes its own MapElement.
            location.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => mapManager.ChooseLocation(location));
        }
    }
}
