/*
 * Builds the torture page inside ManagerUI's page list and hands ManagerUI the victim texts, the
 * row container and a leave button. An inactive TortureSelect row is kept as the template for
 * action rows, with its marks made as hidden texts. Next come the action pop-up, with two toggle
 * groups and five question toggles, and the death window; both are hidden and stored on ManagerUI.
 * TortureMarks, TortureMark and TortureToggle are helpers for the row marks and the pop-up
 * toggles.
 */
using MellaVia.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// The torture page: the victim's state, the action rows (cloned from a row prefab), the
        /// action pop-up, the death window and the leave button.
        /// </summary>
        static partial void BuildTorture(Transform scene, GameManager gameManager)
        {
            // The enum value is used as an index into Pages, so it must match the position in
            // BuildUI's list, where Torture is at 2.
            Transform page = _managerUI.Pages[(int)ManagerUI.MainPages.Torture].transform;
            _managerUI.VictimMentalText = Text("VictimMental", page);
            _managerUI.VictimPhysicText = Text("VictimPhysic", page);
            _managerUI.VictimTimeText = Text("VictimTime", page);
            _managerUI.TortureRows = Add("TortureRows", page).transform;
            Button("TortureLeave", page, _managerUI.LeaveTorture);

            GameObject prefabs = Add("TorturePrefabs", page);
            // The template row lives under this inactive object, so it stays hidden wherever its
            // page is shown; TortureSelectPrefab points at this scene object.
            prefabs.SetActive(false);
            GameObject rowObject = Add("TortureRow", prefabs.transform);
            TortureSelect row = rowObject.AddComponent<TortureSelect>();
            Transform r = rowObject.transform;
            row.button = rowObject.AddComponent<Button>();
            row.Name = Text("ActionName", r);
            // Each call makes three hidden texts of the same name, e.g. three "RedCross" objects
            // showing "X".
            row.RedCross = TortureMarks("RedCross", r, "X");
            row.BlueCross = TortureMarks("BlueCross", r, "X");
            row.Time = TortureMarks("Time", r, "I");
            row.BlueDash = TortureMarks("BlueDash", r, "-");
            row.YellowDash = TortureMarks("YellowDash", r, "-");
            row.NA = TortureMark("NA", r, "N/A");
            row.Helper = TortureMark("Helper", r, "Helper");
            row.or = Text("Or", r, "or");
            // Unlike Name, the "or" text starts hidden.
            row.or.gameObject.SetActive(false);
            row.InActive = Add("InActive", r).AddComponent<Image>();
            row.InActive.gameObject.SetActive(false);
            _managerUI.TortureSelectPrefab = row;

            TorturePopUpWindow popUp = Add("TorturePopUp", page).AddComponent<TorturePopUpWindow>();
            Transform p = popUp.transform;
            popUp.Name = Text("PopUpName", p);
            popUp.Description = Text("PopUpDescription", p);
            popUp.Toggles = Add("PopUpToggles", p);
            popUp.SelfToggleGroup = popUp.Toggles.AddComponent<ToggleGroup>();
            popUp.Self = TortureToggle("TortureSelf", popUp.Toggles.transform, popUp.SetSelfToggle);
            popUp.Helper = TortureToggle("TortureHelper", popUp.Toggles.transform, popUp.SetHelperToggle);
            popUp.HelperSelf = TortureToggle("TortureHelperSelf", popUp.Toggles.transform, popUp.SetHelperSelfToggle);
            popUp.Questions = Add("PopUpQuestions", p);
            popUp.QuesToggleGroup = popUp.Questions.AddComponent<ToggleGroup>();
            popUp.QuesToggle = new Toggle[5];
            popUp.QuesValue = new TMPro.TextMeshProUGUI[5];
            // Five toggles, TortureQuestion1 to TortureQuestion5, each with a child text named
            // QuestionText, fill the two arrays at the same index.
            for (int i = 0; i < 5; i++)
            {
                popUp.QuesToggle[i] = Add("TortureQuestion" + (i + 1), popUp.Questions.transform).AddComponent<Toggle>();
                popUp.QuesValue[i] = Text("QuestionText", popUp.QuesToggle[i].transform);
            }
            // Do calls ManagerUI.DoTortureAction; Back calls the pop-up's own Close.
            popUp.DoButton = Button("TortureDo", p, _managerUI.DoTortureAction);
            popUp.BackButton = Button("TortureBack", p, popUp.Close);
            popUp.gameObject.SetActive(false);
            _managerUI.TorturePopUp = popUp;

            TorturePopUpWindowDeath death = Add("TortureDeath", page).AddComponent<TorturePopUpWindowDeath>();
            Transform d = death.transform;
            death.Name = Text("DeathName", d);
            death.CloseButton = Add("DeathClose", d).AddComponent<Button>();
            death.BackButton = Add("DeathBack", d).AddComponent<Button>();
            death.GroundButton = Add("DeathGround", d).AddComponent<Button>();
            death.gameObject.SetActive(false);
            _managerUI.TorturePopUpDeath = death;
        }

        /// <summary>
        /// There are always three marks per kind, each hidden, and the array keeps them in their
        /// order of creation.
        /// </summary>
        static GameObject[] TortureMarks(string name, Transform parent, string text)
        {
            GameObject[] marks = new GameObject[3];
            for (int i = 0; i < 3; i++) marks[i] = TortureMark(name, parent, text);
            return marks;
        }

        /// <summary>
        /// A text object switched off at once and returned as its GameObject for the row's mark
        /// fields.
        /// </summary>
        static GameObject TortureMark(string name, Transform parent, string text)
        {
            GameObject mark = Text(name, parent, text).gameObject;
            mark.SetActive(false);
            return mark;
        }

        /// <summary>
        /// Adds a Toggle under parent and wires onValueChanged to the given handler, which receives
        /// the new on state.
        /// </summary>
        static Toggle TortureToggle(string name, Transform parent, UnityEngine.Events.UnityAction<bool> onValueChanged)
        {
            Toggle toggle = Add(name, parent).AddComponent<Toggle>();
            toggle.onValueChanged.AddListener(onValueChanged);
            return toggle;
        }
    }
}
