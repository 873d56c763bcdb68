/*
 * Runs a staged dice battle between the player character and an enemy whose data comes from the
 * Dialogue System database and its Lua fields. StartBattle must come first: it loads the battle,
 * the enemy and the per-stage rewards, computes four per-channel success, triumph and failure
 * percentages, and fires "BattleStarted". Each CalculateResult call rolls 1–100 for one stage,
 * recomputes the chances with a growing penalty and sets resultType. UseItem applies a consumable
 * mid-battle and recomputes the chances. AcceptBattle then applies the rewards for the current
 * stage and result, writes StageOut and State back to the battle item, and ends the battle with
 * "BattleFinnished".
 */
using MellaVia.Engine.Variables;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// Battle state sits in properties with private setters, so other code reads it but changes it
    /// only through StartBattle, CalculateResult, UseItem and AcceptBattle.
    /// </summary>
    public class BattleManager : MonoBehaviour
    {
        /// <summary>
        /// Values run from 0 to 5. CalculateResult sets stage to the incoming index plus 2, and
        /// AcceptBattle subtracts 2 to get that index back, so reordering or inserting values
        /// shifts both.
        /// </summary>
        public enum Stage
        {
            Start,
            First,
            Second,
            Third,
            Fourth,
            Finish
        }

        /// <summary>
        /// The numeric values 0, 1 and 2 index the Result arrays built in TakeResultsForStage
        /// (Positive, Triumph, Negative), so Success, Triumph and Negative must keep this order.
        /// None (3) has no Result entry.
        /// </summary>
        public enum ResultType
        {
            Success,
            Triumph,
            Negative,
            None
        }

        /// <summary>
        /// success, triumph and failed each hold four percentages in the order mental,
        /// intimidation, physic melee, physic, matching the arrays CalculateChance builds.
        /// resultsInfo holds one entry per stage index 0–3.
        /// </summary>
        public class BattleInfo
        {
            public string name;
            public string technicalName;
            public string ArticyId;
            public string artEnemyName;
            public string artBackgroundName;
            public float[] success;
            public float[] startSuccess;
            public float[] triumph;
            public float[] failed;

            public Enemy enemy;

            public int state;

            public ResultForStageInfo[] resultsInfo;
        }

        public class Enemy
        {
            public string name;
            public string technicalName;
            public string articyId;

            /// <summary>
            /// Filled by TakeEnemy from the actor's Battle… fields. CalculateChance reads the four
            /// attack values and penalty from it.
            /// </summary>
            public Character.BattleVariables battleVariables;

            /// <summary>
            /// TakeEnemy substitutes the NullWeapon and NullArmor entries when the actor's field is
            /// empty or equals the checked constant.
            /// </summary>
            public Weapon weapon;
            public Armor armor;
        }

        public class ResultForStageInfo
        {
            /// <summary>
            /// Each value comes straight from an integer field of the battle's result item.
            /// AcceptBattle applies health, stamina, sanity, money and assistantRelationship.
            /// </summary>
            public class Result
            {
                public int money;
                public int health;
                public int stamina;
                public int sanity;

                public Dictionary<string, int> itemsChange; // идентификатор предмета, количества предметов
                public int assistantRelationship;
            }

            /// <summary>
            /// Three entries: 0 Positive, 1 Triumph, 2 Negative, indexed by (int)resultType.
            /// </summary>
            public Result[] results;
        }


        /// <summary>
        /// Holds the initial database searched for conversations, items and actors. It is found
        /// once in Awake, so StartBattle must run after Awake.
        /// </summary>
        private DialogueSystemController _dsc;

        private void Awake()
        {
            _dsc = FindObjectOfType<DialogueSystemController>();
        }

        public Stage stage { get; private set; }
        /// <summary>
        /// Starts with Start, and CalculateResult appends one entry per roll, so its count is the
        /// number of rolls plus 1.
        /// </summary>
        public List<Stage> historyStage { get; private set; }
        /// <summary>
        /// Every entry is the same battleInfo object, so each one shows its latest arrays rather
        /// than a per-stage copy.
        /// </summary>
        public List<BattleInfo> historyBInfo { get; private set; }
        /// <summary>
        /// Reset to 0 by StartBattle and raised by 1 after each roll. CalculateChance subtracts
        /// enemy penalty × penaltyCount × the character's penaltyKoeff from every channel.
        /// </summary>
        public int penaltyCount { get; private set; }

        public BattleInfo battleInfo { get; private set; } = null;
        public Character man { get; private set; } = null;

        /// <summary>
        /// 32 hex digits without hyphens (Guid format "N"), new for each battle.
        /// </summary>
        public string Unique { get; private set; }
        /// <summary>
        /// Time.time at battle start, in seconds since the game began.
        /// </summary>
        public float _timeSec { get; private set; }

        public ResultType resultType { get; private set; }
        /// <summary>
        /// Last roll, in the range 1–100.
        /// </summary>
        public int resultCubic { get; private set; }

        /// <summary>
        /// Expects value to be the name of a battle item in the Dialogue System Lua tables.
        /// Everything called after this reads the battleInfo and man it sets.
        /// </summary>
        public void StartBattle(string value)
        {
            // Points the shared conversation starter at the Title of the conversation whose Articy
            // Id field equals the Lua variable Technical.EndBattleConversation. If none matches,
            // Find returns null and the .fields access throws.
            PersistentSingleton<GameManager>.Instance.conversationStarter.conversation = _dsc.initialDatabase.conversations.Find(x =>
                    x.fields.Find(y => y.title == "Articy Id").value == DialogueLua.GetVariable("Technical.EndBattleConversation").AsString).fields
                .Find(x => x.title == "Title").value;

            battleInfo = TakeBattleInfo(value);
            man = new Character();
            // man refers to the character held by ManagerVariables. CalculateChance reads it, and
            // UseItem changes its inventory.
            man = PersistentSingleton<ManagerVariables>.Instance.character;

            stage = Stage.Start;
            stage = Stage.Start;
            // penaltyCount must be 0 before CalculateChance, so the opening chances carry no
            // penalty.
            penaltyCount = 0;
            Debug.LogError("startsuccess");
            // startSuccess keeps the opening success values. CalculateChance also replaces
            // battleInfo.triumph as a side effect, and the failed array below depends on that.
            battleInfo.startSuccess = CalculateChance();

            Debug.LogError("success");
            battleInfo.success = CalculateChance();
            // failed is the remainder to 100 per channel. Example: a clamped total of 60 with no
            // triumph bonuses gives triumph 20, success 40 and failed 40.
            battleInfo.failed = new float[] {
                100 - battleInfo.success[0] - battleInfo.triumph[0],
                100 - battleInfo.success[1] - battleInfo.triumph[1],
                100 - battleInfo.success[2] - battleInfo.triumph[2],
                100 - battleInfo.success[3] - battleInfo.triumph[3]
            };
            Debug.LogError("failed");

            Debug.LogError("succes - triumph");
            for (var i = 0; i < 4; i++)
                Debug.LogError(battleInfo.failed[i]);

            resultType = ResultType.None;
            penaltyCount = 0;
            Unique = System.Guid.NewGuid().ToString("N");
            _timeSec = Time.time;

            // Both history lists are created only here, so CalculateResult before StartBattle
            // finds them null.
            historyStage = new List<Stage>();
            historyStage.Add(Stage.Start);

            historyBInfo = new List<BattleInfo>();
            historyBInfo.Add(battleInfo);

            // Listeners subscribe by this exact event name.
            EventManager.TriggerEvent("BattleStarted");
        }

        /// <summary>
        /// stageValue is a stage index from the dialogue. -1 and 5 are handled first, and values
        /// 0–3 roll one stage. Example: 1 becomes 2 after the increment, stage is set to Third (2 +
        /// 1 = 3), and the bands below read index 1.
        /// </summary>
        public void CalculateResult(int stageValue)
        {
            if (stageValue == -1) // При выходе из диалога на выборе
                return;

            if (stageValue == 5)
            {
                FinishBattle();
                return;
            }

            stageValue++;
            stage = (Stage)stageValue + 1;
            // The roll is taken before the chances are recomputed, but it is compared only against
            // the recomputed bands below.
            resultCubic = GetResultRandom();
            // Recomputed with the penaltyCount from earlier rolls; the increment at the end of
            // this method affects only the next roll or UseItem.
            battleInfo.success = CalculateChance();

            DebugLogging.LogError("triumph");
            for (var i = 0; i < 4; i++)
                DebugLogging.LogError(battleInfo.triumph[i].ToString());

            DebugLogging.LogError("succes");
            for (var i = 0; i < 4; i++)
                DebugLogging.LogError(battleInfo.success[i].ToString());

            // Uses the triumph array that CalculateChance has just replaced.
            battleInfo.failed = new float[] {
                100 - battleInfo.success[0] - battleInfo.triumph[0],
                100 - battleInfo.success[1] - battleInfo.triumph[1],
                100 - battleInfo.success[2] - battleInfo.triumph[2],
                100 - battleInfo.success[3] - battleInfo.triumph[3]
            };

            DebugLogging.LogError("failed");
            for (var i = 0; i < 4; i++)
                DebugLogging.LogError(battleInfo.failed[i].ToString());

            historyBInfo.Add(battleInfo);

            // The 1–100 roll is split into bands: up to failed is Negative, above 100 - triumph
            // is Triumph, the rest is Success. Example: success 40, triumph 20 gives Negative for
            // 1–40, Success for 41–80, Triumph for 81–100.
            if (resultCubic <= (100 - battleInfo.success[stageValue - 1] - battleInfo.triumph[stageValue - 1]))
            {
                resultType = ResultType.Negative;
                Debug.LogError(
                    $"{ResultType.Negative}/Result -  {resultCubic}/Sum - {(100 - battleInfo.success[stageValue - 1] - battleInfo.triumph[stageValue - 1])}");
            }
            else if (resultCubic > 100 - battleInfo.triumph[stageValue - 1])
            {
                resultType = ResultType.Triumph;
                Debug.LogError(
                    $"{ResultType.Triumph}/Result -  {resultCubic}/Sum - {(100 - battleInfo.triumph[stageValue - 1])}");
            }
            else
            {
                resultType = ResultType.Success;
                Debug.LogError(
                    $"{ResultType.Success}/Result -  {resultCubic}/Sum - {battleInfo.success[stageValue - 1]}");
            }

            // Adds the same stage value that was stored in stage above.
            historyStage.Add((Stage)stageValue + 1);
            // historyStage already holds Start plus this entry, so the count is at least 2 here
            // and penaltyCount rises on every roll. The first roll computes with 0 and leaves 1;
            // the second computes with 1 and leaves 2.
            if (historyStage.Count >= 2)
                penaltyCount += 1;
        }

        private void FinishBattle()
        {
        }

        /// <summary>
        /// Unity's integer Random.Range excludes the upper bound, so this yields 1–100 inclusive.
        /// </summary>
        private int GetResultRandom()
        {
            return Random.Range(1, 101);
        }

        /// <summary>
        /// Builds four channel totals, clamps each to 0–100, derives triumph from the clamped
        /// values into battleInfo.triumph, and returns the clamped value minus triumph, floored at
        /// 0, as success. Returns an empty array when battleInfo is null.
        /// </summary>
        private float[] CalculateChance()
        {
            var result = new float[0];
            float mentalAttack;
            float intimidationAttack;
            float physicMeleeAttack;
            float physicAttack;

            if (battleInfo != null)
            {
                // Each total adds the character's base attack, skill attack and skill armor, the
                // assistant's attack and armor, the character's own armor, the main weapon and the
                // three applied consumables. It subtracts the enemy's base attack, its armor and
                // its weapon, then enemy penalty × penaltyCount × the character's penaltyKoeff.
                // consumablesApplied needs at least three entries.
                mentalAttack = man.battleVariables.mentalAttack + man.skillSumVariables.battle.mentalAttack +
                               man.skillSumVariables.battle.mentalArmor
                               - battleInfo.enemy.battleVariables.mentalAttack -
                               battleInfo.enemy.armor.battle.mentalArmor - battleInfo.enemy.weapon.battle.mentalAttack
                               + man.assistant.GetEffectiveBattle().mentalAttack +
                               man.assistant.GetEffectiveBattle().mentalArmor
                               + man.inventory.armor.battle.mentalArmor + man.inventory.weaponMain.battle.mentalAttack +
                               man.inventory.consumablesApplied[0].battle.mentalAttack +
                               man.inventory.consumablesApplied[1].battle.mentalAttack +
                               man.inventory.consumablesApplied[2].battle.mentalAttack
                               + man.inventory.consumablesApplied[0].battle.mentalArmor +
                               man.inventory.consumablesApplied[1].battle.mentalArmor +
                               man.inventory.consumablesApplied[2].battle.mentalArmor
                               - battleInfo.enemy.battleVariables.penalty * penaltyCount *
                               man.skillSumVariables.battle.penaltyKoeff;

                intimidationAttack = man.battleVariables.intimidationAttack +
                                     man.skillSumVariables.battle.intimidationAttack +
                                     man.skillSumVariables.battle.intimidationArmor
                                     - battleInfo.enemy.battleVariables.intimidationAttack -
                                     battleInfo.enemy.armor.battle.intimidationArmor -
                                     battleInfo.enemy.weapon.battle.intimidationAttack
                                     + man.assistant.GetEffectiveBattle().intimidationAttack +
                                     man.assistant.GetEffectiveBattle().intimidationArmor
                                     + man.inventory.armor.battle.intimidationArmor +
                                     man.inventory.weaponMain.battle.intimidationAttack +
                                     man.inventory.consumablesApplied[0].battle.intimidationAttack +
                                     man.inventory.consumablesApplied[1].battle.intimidationAttack +
                                     man.inventory.consumablesApplied[2].battle.intimidationAttack
                                     + man.inventory.consumablesApplied[0].battle.intimidationArmor +
                                     man.inventory.consumablesApplied[1].battle.intimidationArmor +
                                     man.inventory.consumablesApplied[2].battle.intimidationArmor
                                     - battleInfo.enemy.battleVariables.penalty * penaltyCount *
                                     man.skillSumVariables.battle.penaltyKoeff;

                physicMeleeAttack = man.battleVariables.physicMeleeAttack +
                                    man.skillSumVariables.battle.physicMeleeAttack +
                                    man.skillSumVariables.battle.physicMeleeArmor
                                    - battleInfo.enemy.battleVariables.physicMeleeAttack -
                                    battleInfo.enemy.armor.battle.physicMeleeArmor -
                                    battleInfo.enemy.weapon.battle.physicMeleeAttack
                                    + man.assistant.GetEffectiveBattle().physicMeleeAttack +
                                    man.assistant.GetEffectiveBattle().physicMeleeArmor
                                    + man.inventory.armor.battle.physicMeleeArmor +
                                    man.inventory.weaponMain.battle.physicMeleeAttack +
                                    man.inventory.consumablesApplied[0].battle.physicMeleeArmor +
                                    man.inventory.consumablesApplied[1].battle.physicMeleeArmor +
                                    man.inventory.consumablesApplied[2].battle.physicMeleeArmor
                                    + man.inventory.consumablesApplied[0].battle.physicMeleeAttack +
                                    man.inventory.consumablesApplied[1].battle.physicMeleeAttack +
                                    man.inventory.consumablesApplied[2].battle.physicMeleeAttack
                                    - battleInfo.enemy.battleVariables.penalty * penaltyCount *
                                    man.skillSumVariables.battle.penaltyKoeff;

                physicAttack = man.battleVariables.physicAttack + man.skillSumVariables.battle.physicAttack +
                               man.skillSumVariables.battle.physicArmor
                               - battleInfo.enemy.battleVariables.physicAttack - battleInfo.enemy.armor.battle.physicArmor -
                               battleInfo.enemy.weapon.battle.physicAttack
                               + man.assistant.GetEffectiveBattle().physicAttack +
                               man.assistant.GetEffectiveBattle().physicArmor
                               + man.inventory.armor.battle.physicArmor + man.inventory.weaponMain.battle.physicAttack +
                               man.inventory.consumablesApplied[0].battle.physicAttack +
                               man.inventory.consumablesApplied[1].battle.physicAttack +
                               man.inventory.consumablesApplied[2].battle.physicAttack
                               + man.inventory.consumablesApplied[0].battle.physicArmor +
                               man.inventory.consumablesApplied[1].battle.physicArmor +
                               man.inventory.consumablesApplied[2].battle.physicArmor
                               - battleInfo.enemy.battleVariables.penalty * penaltyCount *
                               man.skillSumVariables.battle.penaltyKoeff;

                result = new[]
                {
                    mentalAttack > 0 ? mentalAttack : 0,
                    intimidationAttack > 0 ? intimidationAttack : 0,
                    physicMeleeAttack > 0 ? physicMeleeAttack : 0,
                    physicAttack > 0 ? physicAttack : 0
                };

                // Together with the step above, every channel lies in 0–100 before triumph is
                // split off.
                for (var i = 0; i < result.Length; i++)
                    result[i] = result[i] > 100 ? 100 : result[i];
                DebugLogging.LogError("success new");
                for (var i = 0; i < 4; i++)
                    DebugLogging.LogError(result[i].ToString());
                // battleInfo.triumph is replaced here, before success is returned, so callers that
                // compute failed afterwards see matching arrays.
                battleInfo.triumph = CalculateTriumph(result);

                DebugLogging.LogError("triumph");
                for (var i = 0; i < 4; i++)
                    DebugLogging.LogError(battleInfo.triumph[i].ToString());

                // Triumph is carved out of the clamped total. Example: a total of 90 with triumph
                // 35 leaves success 55; a total of 10 with triumph 15 gives -5, which is floored
                // to 0 below.
                result = new[]
                {
                    result[0] - battleInfo.triumph[0], result[1] - battleInfo.triumph[1],
                    result[2] - battleInfo.triumph[2], result[3] - battleInfo.triumph[3]
                };
                for (var i = 0; i < result.Length; i++)
                    result[i] = result[i] > 0 ? result[i] : 0;
                DebugLogging.LogError("succes - triumph");
                for (var i = 0; i < 4; i++)
                    DebugLogging.LogError(result[i].ToString());
            }

            return result;
        }

        /// <summary>
        /// Per channel, a third of the clamped total plus triumph bonuses from skills, both
        /// weapons, base variables, armor and assistant. Negative sums become 0 and there is no
        /// upper cap. Example: a total of 60 with bonuses summing to 5 gives 20 + 5 = 25.
        /// </summary>
        private float[] CalculateTriumph(float[] _success)
        {
            var result = new float[0];
            float mentalTriumphAttack;
            float intimidationTriumphAttack;
            float physicMeleeTriumphAttack;
            float physicTriumphAttack;

            mentalTriumphAttack = _success[0] / 3 + man.skillSumVariables.battle.mentalTriumphAttack +
                                  man.inventory.weaponMain.battle.mentalTriumphAttack +
                                  man.inventory.weaponSecond.battle.mentalTriumphAttack +
                                  man.battleVariables.mentalTriumphAttack +
                                  man.inventory.armor.battle.mentalTriumphAttack +
                                  man.assistant.GetEffectiveBattle().mentalTriumphAttack;
            intimidationTriumphAttack = _success[1] / 3 + man.skillSumVariables.battle.intimidationTriumphAttack +
                                        man.inventory.weaponMain.battle.intimidationTriumphAttack +
                                        man.inventory.weaponSecond.battle.intimidationTriumphAttack +
                                        man.battleVariables.intimidationTriumphAttack +
                                        man.inventory.armor.battle.intimidationTriumphAttack +
                                        man.assistant.GetEffectiveBattle().intimidationTriumphAttack;
            physicMeleeTriumphAttack = _success[2] / 3 + man.skillSumVariables.battle.physicMeleeTriumphAttack +
                                       man.inventory.weaponMain.battle.physicMeleeTriumphAttack +
                                       man.inventory.weaponSecond.battle.physicMeleeTriumphAttack +
                                       man.battleVariables.physicMeleeTriumphAttack +
                                       man.inventory.armor.battle.physicMeleeTriumphAttack +
                                       man.assistant.GetEffectiveBattle().physicMeleeTriumphAttack;
            physicTriumphAttack = _success[3] / 3 + man.skillSumVariables.battle.physicTriumphAttack +
                                  man.inventory.weaponMain.battle.physicTriumphAttack +
                                  man.inventory.weaponSecond.battle.physicTriumphAttack +
                                  man.battleVariables.physicTriumphAttack +
                                  man.inventory.armor.battle.physicTriumphAttack +
                                  man.assistant.GetEffectiveBattle().physicTriumphAttack;

            result = new[]
            {
                mentalTriumphAttack > 0 ? mentalTriumphAttack : 0,
                intimidationTriumphAttack > 0 ? intimidationTriumphAttack : 0,
                physicMeleeTriumphAttack > 0 ? physicMeleeTriumphAttack : 0,
                physicTriumphAttack > 0 ? physicTriumphAttack : 0
            };

            return result;
        }

        /// <summary>
        /// Reads the battle item's fields by name through DialogueLua and resolves each referenced
        /// Articy Id against the initial database.
        /// </summary>
        private BattleInfo TakeBattleInfo(string name)
        {
            BattleInfo result = null;

            result = new BattleInfo {name = name};

            result.ArticyId = DialogueLua.GetItemField(name, "Articy Id").AsString;
            result.technicalName = DialogueLua.GetItemField(name, "technicalName").AsString;

            // ArtBackground and ArtEnemy hold Articy Ids, and the matching item's technicalName
            // becomes the art name. Find returns null when no item matches, so the .fields access
            // then throws.
            result.artBackgroundName = _dsc.initialDatabase.items.Find(x =>
                x.fields.Exists(y =>
                    y.title == "Articy Id" && y.value == DialogueLua.GetItemField(name, "ArtBackground").AsString)).fields.Find(x =>
                x.title == "technicalName").value;

            result.artEnemyName = _dsc.initialDatabase.items.Find(x =>
                    x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetItemField(name, "ArtEnemy").AsString)).fields
                .Find(x => x.title == "technicalName").value;

            // With an empty Enemy field, enemy stays null. Otherwise the actor with that Articy Id
            // passes its Name to TakeEnemy.
            if (DialogueLua.GetItemField(name, "Enemy").AsString != string.Empty)
                result.enemy = TakeEnemy(_dsc.initialDatabase.actors.Find(x =>
                    x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetItemField(name, "Enemy").AsString)).fields
                    .Find(x => x.title == "Name").value);

            // The Result field points to a separate item whose Name is the key for every per-stage
            // result field read by TakeResult.
            result.resultsInfo = TakeResultsForStage(_dsc.initialDatabase.items.Find(x =>
                x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetItemField(name, "Result").AsString)).fields
                .Find(x => x.title == "Name").value);
            return result;
        }

        /// <summary>
        /// Builds an Enemy from actor fields read by name: attack, armor, penalty and triumph
        /// values, then a weapon and an armor entry from ManagerVariables.
        /// </summary>
        private Enemy TakeEnemy(string name)
        {
            var result = new Enemy
            {
                name = name,
                technicalName = DialogueLua.GetActorField(name, "technicalName").AsString,
            };

            var battleVariables = new Character.BattleVariables();

            battleVariables.mentalAttack = DialogueLua.GetActorField(name, "BattleMental_Attack").AsInt;
            battleVariables.intimidationAttack = DialogueLua.GetActorField(name, "BattleIntimidation_Attack").AsInt;
            battleVariables.physicAttack = DialogueLua.GetActorField(name, "BattlePhysic_Attack").AsInt;
            battleVariables.physicMeleeAttack = DialogueLua.GetActorField(name, "BattlePhysic_Melee_Attack").AsInt;

            battleVariables.mentalArmor = DialogueLua.GetActorField(name, "BattleMental_Armor").AsInt;
            battleVariables.intimidationArmor = DialogueLua.GetActorField(name, "BattleIntimidation_Armor").AsInt;
            battleVariables.physicArmor = DialogueLua.GetActorField(name, "BattlePhysic_Armor").AsInt;
            battleVariables.physicMeleeArmor = DialogueLua.GetActorField(name, "BattlePhysic_Melee_Armor").AsInt;

            battleVariables.penalty = DialogueLua.GetActorField(name, "BattlePenalty").AsInt;
            battleVariables.penaltyKoeff = DialogueLua.GetActorField(name, "BattlePenaltyKoeff").AsFloat;

            battleVariables.mentalTriumphAttack = DialogueLua.GetActorField(name, "BattleTriumphMental_Attack").AsInt;
            battleVariables.intimidationTriumphAttack =
                DialogueLua.GetActorField(name, "BattleTriumphIntimidation_Attack").AsInt;
            battleVariables.physicMeleeTriumphAttack =
                DialogueLua.GetActorField(name, "BattleTriumphPhysic_Melee_Attack").AsInt;
            battleVariables.physicTriumphAttack =
                DialogueLua.GetActorField(name, "BattleTriumphPhysic_Attack").AsInt;

            result.battleVariables = battleVariables;
            // Weapon and Armor hold the Articy Ids of items, read from the enemy actor's fields.
            if (DialogueLua.GetActorField(name, "Weapon").AsString != "0x0000000000000000")
                if (DialogueLua.GetActorField(name, "Weapon").AsString != string.Empty)
                    result.weapon = PersistentSingleton<ManagerVariables>.Instance.TakeWeapon(_dsc.initialDatabase
                        .items[_dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y =>
                            y.title == "Articy Id" &&
                            y.value == DialogueLua.GetActorField(name, "Weapon").AsString))].fields.Find(x =>
                            x.title == "Name").value);
                else
                    result.weapon = PersistentSingleton<ManagerVariables>.Instance.TakeWeapon("NullWeapon");
            else
                result.weapon = PersistentSingleton<ManagerVariables>.Instance.TakeWeapon("NullWeapon");


            // Uses the same selection as the weapon, with TakeArmor and NullArmor.
            if (DialogueLua.GetActorField(name, "Armor").AsString != "0x0000000000000000")
                if (DialogueLua.GetActorField(name, "Armor").AsString != string.Empty)
                    result.armor = PersistentSingleton<ManagerVariables>.Instance.TakeArmor(_dsc.initialDatabase
                        .items[_dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y =>
                            y.title == "Articy Id" &&
                            y.value == DialogueLua.GetActorField(name, "Armor").AsString))].fields.Find(x =>
                            x.title == "Name").value);
                else
                    result.armor = PersistentSingleton<ManagerVariables>.Instance.TakeArmor("NullArmor");
            else
                result.armor = PersistentSingleton<ManagerVariables>.Instance.TakeArmor("NullArmor");

            return result;
        }

        /// <summary>
        /// Needs a battle in progress and an item that is a Consumable; the cast throws otherwise.
        /// Moves the item into the first applied slot holding NullConsumable, puts a NullConsumable
        /// in its old backpack place, passes -1 to SetItemInBackpack, then recomputes the chances
        /// with the consumable counted.
        /// </summary>
        public void UseItem(Item item)
        {
            var consumable = (Consumable)item;
            // FindIndex returns -1 when no applied slot holds NullConsumable, and indexing with -1
            // throws.
            man.inventory.consumablesApplied[man.inventory.consumablesApplied.FindIndex(x => x.Name == "NullConsumable")] = consumable;
            man.inventory.consumables[man.inventory.consumables.IndexOf(consumable)] = PersistentSingleton<ManagerVariables>.Instance.TakeConsumable("NullConsumable");
            PersistentSingleton<ManagerVariables>.Instance.SetItemInBackpack(consumable, -1);
            battleInfo.success = CalculateChance();
            // failed is updated in place, so the array from StartBattle or CalculateResult must
            // already exist. The triumph values used are the ones CalculateChance has just set.
            for (var i = 0; i < 4; i++)
                battleInfo.failed[i] = 100 - battleInfo.success[i] - battleInfo.triumph[i];
            // Fired only after success, triumph and failed agree again.
            EventManager.TriggerEvent("BattleStageCalculated");
        }

        /// <summary>
        /// Builds four stage entries (indices 0–3), each holding three Results.
        /// </summary>
        private ResultForStageInfo[] TakeResultsForStage(string name)
        {
            var result = new ResultForStageInfo[4];
            for (var i = 0; i < result.Length; i++)
            {
                var resultItem = new ResultForStageInfo();
                resultItem.results = new ResultForStageInfo.Result[3];
                resultItem.results[0] = TakeResult(name, i, 0);
                // (int)ResultType.Negative is 2, so slot 2 gets the Negative fields. Slot 0 gets
                // Positive and slot 1 Triumph, matching (int)Success and (int)Triumph as used by
                // AcceptBattle.
                resultItem.results[2] = TakeResult(name, i, (int)ResultType.Negative);
                resultItem.results[1] = TakeResult(name, i, 1);
                result[i] = resultItem;
            }

            return result;
        }

        /// <summary>
        /// Field names are built as Stat_Kind_stage. For example, stage 1 Triumph reads
        /// Health_Triumph_1 and Money_Triumph_1. A _resultType outside 0–2 leaves resultName empty,
        /// giving names like Health__1.
        /// </summary>
        private ResultForStageInfo.Result TakeResult(string name, int value, int _resultType)
        {
            var resultName = string.Empty;
            switch (_resultType)
            {
                case 0:
                    resultName = "Positive";
                    break;

                case 1:
                    resultName = "Triumph";
                    break;

                case 2:
                    resultName = "Negative";
                    break;
            }

            var result = new ResultForStageInfo.Result();
            result.health = DialogueLua.GetItemField(name, $"Health_{resultName}_{value}").AsInt;
            result.sanity = DialogueLua.GetItemField(name, $"Sanity_{resultName}_{value}").AsInt;
            result.money = DialogueLua.GetItemField(name, $"Money_{resultName}_{value}").AsInt;
            result.stamina = DialogueLua.GetItemField(name, $"Stamina_{resultName}_{value}").AsInt;
            result.assistantRelationship = DialogueLua.GetItemField(name, $"Assistant_Relationship_{resultName}_{value}").AsInt;
            result.itemsChange = new Dictionary<string, int>();
            // Reads up to three item slots from the Slot and Count fields. A slot is added only if
            // its Slot field differs from the checked constant and its count is not 0. Two slots
            // with the same id make Dictionary.Add throw.
            for (var i = 0; i < 3; i++)
            {
                if (DialogueLua.GetItemField(name, $"Item_{resultName}_{value}_{i}_Slot").AsString != "0x0000000000000000")
                    if (DialogueLua.GetItemField(name, $"Item_{resultName}_{value}_{i}_Count").AsInt != 0)
                        result.itemsChange.Add(DialogueLua.GetItemField(name, $"Item_{resultName}_{value}_{i}_Slot").AsString,
                            DialogueLua.GetItemField(name, $"Item_{resultName}_{value}_{i}_Count").AsInt);
            }

            return result;
        }

        /// <summary>
        /// Applies the last roll. stage − 2 gives the stage index CalculateResult used, and
        /// (int)resultType picks Positive, Triumph or Negative. resultType must not be None, whose
        /// value 3 is past the three Results. Example: after CalculateResult(1) with a Triumph,
        /// stage is Third, the index is 1, results[1] is used, StageOut is 2 and State is 3.
        /// </summary>
        public void AcceptBattle()
        {
            var resultInfoIndex = (int)stage - 2;
            var state = 0; //Switch  State от результата  
            // None leaves state at 0.
            switch (resultType)
            {
                case ResultType.Negative:
                    state = 1;
                    break;
                case ResultType.Triumph:
                    state = 3;
                    break;
                case ResultType.Success:
                    state = 2;
                    break;
            }

            // Health, stamina and sanity go through ManagerVariables setters, while trust and
            // money are added to their current values.
            PersistentSingleton<ManagerVariables>.Instance
                .SetCharacterHealth(battleInfo.resultsInfo[resultInfoIndex].results[(int)resultType].health);
            PersistentSingleton<ManagerVariables>.Instance
                .SetCharacterStamina(battleInfo.resultsInfo[resultInfoIndex].results[(int)resultType].stamina);
            PersistentSingleton<ManagerVariables>.Instance
                .SetCharacterSanity(battleInfo.resultsInfo[resultInfoIndex].results[(int)resultType].sanity);
            PersistentSingleton<ManagerVariables>.Instance.character.assistant.TrustLevel +=
                battleInfo.resultsInfo[resultInfoIndex].results[(int)resultType].assistantRelationship;

            // Money lives in the Lua variable Inventory.Money, which is read and written back with
            // the change added.
            DialogueLua.SetVariable("Inventory.Money", DialogueLua.GetVariable("Inventory.Money").AsInt +
                battleInfo.resultsInfo[resultInfoIndex].results[(int)resultType].money);

            // StageOut is stage − 1, one more than the stage index used above.
            DialogueLua.SetItemField(battleInfo.name, "StageOut", (int)stage-1);
            Debug.LogError((int)stage);
            DialogueLua.SetItemField(battleInfo.name, "State", state);
            PersistentSingleton<ManagerVariables>.Instance.OnContentChanged();
            // stage becomes Finish and "BattleFinnished" fires; listeners subscribe by that exact
            // spelling.
            StopBattle();
        }

        private void StopBattle()
        {
            stage = Stage.Finish;
            EventManager.TriggerEvent("BattleFinnished");
        }
    }
}
