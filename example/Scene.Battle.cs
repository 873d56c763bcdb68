/*
 * Fills the battle page with a BattleUI and creates every object it references under that page.
 * Per-stage arrays are sized from one stage count, and each stage button calls SetActiveStage with
 * its own index. The three value arrays carry one slot more than the stage count for the chosen
 * result. The stat rows share one row order across three arrays. Objects are named with index
 * suffixes, so commands can reach them by name.
 */
using DG.Tweening;
using MellaVia.Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// The battle page: enemy, four stages with their odds, the roll and result, the stat rows,
        /// the hero's items, the consumable cells and the drag zone.
        /// </summary>
        static partial void BuildBattle(Transform scene, GameManager gameManager)
        {
            Transform page = _managerUI.Pages[(int)ManagerUI.MainPages.Battle].transform;
            BattleUI ui = page.gameObject.AddComponent<BattleUI>();
            ui.StageUnactiveColor = new Color(0.5f, 0.5f, 0.5f, 1);

            ui.LocationBackground = Add("BattleBackground", page).AddComponent<Image>();
            ui.EnemyImage = Add("BattleEnemyImage", page).AddComponent<Image>();
            ui.EnemyName = Text("BattleEnemyName", page);
            ui.EnemyPenText = Text("BattleEnemyPenaltyName", page);
            ui.EnemyPenValue = Text("BattleEnemyPenalty", page);
            ui.MainText = Text("BattleMainText", page);

            // Every per-stage array is sized from this count: arrows get one fewer slot and the
            // value texts one more.
            int stages = 4;
            ui.Objectives = new TextMeshProUGUI[stages];
            ui.StageNames = new TextMeshProUGUI[stages];
            ui.StagesButton = new Button[stages];
            ui.StageImage = new Image[stages];
            ui.StageImageIcon = new Image[stages];
            // Only stages 0 to 2 receive an arrow in the loop below, so this array holds three.
            ui.StageImageArrow = new Image[stages - 1];
            ui.StageActiveImage = new Image[stages];
            ui.StageMoveAnimators = new DOTweenAnimation[stages];
            ui.StageFadeAnimators = new DOTweenAnimation[stages];
            ui.Success = new TextMeshProUGUI[stages];
            ui.Triumph = new TextMeshProUGUI[stages];
            ui.Fail = new TextMeshProUGUI[stages];
            // The extra slot at index stages (4) holds the chosen-result texts created under
            // BattleResultValues after the loop.
            ui.SuccessValue = new TextMeshProUGUI[stages + 1];
            ui.TriumphValue = new TextMeshProUGUI[stages + 1];
            ui.FailValue = new TextMeshProUGUI[stages + 1];
            for (int i = 0; i < stages; i++)
            {
                // A per-iteration copy for the lambda: capturing i itself would make every stage
                // button call SetActiveStage(4), the loop variable's final value.
                int stage = i;
                string name = "BattleStage" + i;
                // Named BattleStage0 to BattleStage3, so "click BattleStage2" calls
                // SetActiveStage(2).
                ui.StagesButton[i] = Button(name, page, () => ui.SetActiveStage(stage));
                Transform stageObject = ui.StagesButton[i].transform;
                ui.StageImage[i] = stageObject.gameObject.AddComponent<Image>();
                ui.StageMoveAnimators[i] = stageObject.gameObject.AddComponent<DOTweenAnimation>();
                ui.StageFadeAnimators[i] = stageObject.gameObject.AddComponent<DOTweenAnimation>();
                ui.StageImageIcon[i] = Add(name + "Icon", stageObject).AddComponent<Image>();
                ui.StageActiveImage[i] = Add(name + "Active", stageObject).AddComponent<Image>();
                if (i < stages - 1) ui.StageImageArrow[i] = Add(name + "Arrow", stageObject).AddComponent<Image>();
                ui.StageNames[i] = Text(name + "Name", stageObject);
                ui.Objectives[i] = Text(name + "Objective", stageObject);
                ui.Success[i] = Text(name + "SuccessLabel", stageObject);
                ui.Triumph[i] = Text(name + "TriumphLabel", stageObject);
                ui.Fail[i] = Text(name + "FailLabel", stageObject);
                // Value texts differ from their labels only by the missing "Label" suffix, e.g.
                // BattleStage1Success next to BattleStage1SuccessLabel.
                ui.SuccessValue[i] = Text(name + "Success", stageObject);
                ui.TriumphValue[i] = Text(name + "Triumph", stageObject);
                ui.FailValue[i] = Text(name + "Fail", stageObject);
            }

            GameObject resultValues = Add("BattleResultValues", page);
            ui.ResultValuesCanvas = resultValues.AddComponent<CanvasGroup>();
            ui.SuccessValue[stages] = Text("BattleChosenSuccess", resultValues.transform);
            ui.TriumphValue[stages] = Text("BattleChosenTriumph", resultValues.transform);
            ui.FailValue[stages] = Text("BattleChosenFail", resultValues.transform);
            GameObject resultGroup = Add("BattleResultGroup", page);
            ui.ResultGroup = resultGroup.AddComponent<DOTweenAnimation>();
            ui.ResultText = Text("BattleResultText", resultGroup.transform);
            ui.GotValueText = Text("BattleRoll", page);
            ui.GotValueText.gameObject.AddComponent<DOTweenAnimation>();
            ui.NeedValueText = Text("BattleRollNeeded", page);
            ui.ButtonGuillotine = Add("BattleGuillotine", page);
            ui.ButtonGuillotine.AddComponent<Image>();
            // Starts inactive, so Find cannot reach it by name while it is hidden.
            ui.ButtonGuillotine.SetActive(false);
            ui.AcceptButton = Button("BattleAccept", page, ui.AcceptResult);
            ui.RemindButton = Button("BattleRemind", page, ui.HideResultStage);

            // All three stat arrays use this index order: StatForceValue[1] is BattleForceHero and
            // StatWeaponValue[4] is BattleWeaponPenalty.
            string[] rows = { "Odds", "Hero", "Enemy", "Gear", "Penalty" };
            ui.StatInfimidationValue = new TextMeshProUGUI[rows.Length];
            ui.StatForceValue = new TextMeshProUGUI[rows.Length];
            ui.StatWeaponValue = new TextMeshProUGUI[rows.Length];
            for (int i = 0; i < rows.Length; i++)
            {
                ui.StatInfimidationValue[i] = Text("BattleIntimidation" + rows[i], page);
                ui.StatForceValue[i] = Text("BattleForce" + rows[i], page);
                ui.StatWeaponValue[i] = Text("BattleWeapon" + rows[i], page);
            }

            ui.BigItems = new Image[4];
            for (int i = 0; i < ui.BigItems.Length; i++)
                ui.BigItems[i] = Add("BattleBigItem" + i, page).AddComponent<Image>();
            ui.LittleItems = new Image[3];
            for (int i = 0; i < ui.LittleItems.Length; i++)
            {
                // Three consumable cells, each holding an ItemHandler child whose Image becomes
                // LittleItems[i]; Show lists such children's items by cell.
                BattleCell cell = Add("BattleConsumableCell" + i, page).AddComponent<BattleCell>();
                cell.typeOutfit1 = BattleCell.TypeOutfit1.ItemConsumable;
                GameObject item = Add("BattleConsumable" + i, cell.transform);
                ui.LittleItems[i] = item.AddComponent<Image>();
                item.AddComponent<ItemHandler>();
            }
            // A separate cell typed DragZone, with no item child.
            Add("BattleDragZone", page).AddComponent<BattleCell>().typeOutfit1 = BattleCell.TypeOutfit1.DragZone;
        }
    }
}
