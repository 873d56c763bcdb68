/*
 * Loads the executioner's skills from Dialogue System Lua actor fields and database items, decides
 * which are active from the World alignment variables, and folds active skills into a running
 * total on the shared character in ManagerVariables. Initiliaze finds the dialogue controller and
 * calls TakeManSkills, which clears both skill dictionaries and the total, builds each slotted
 * skill with TakeSkillFromBase and passes owned ones to ReActiveSkill. ReActiveSkill sets the
 * active flag and, when active, calls ApplySkill to add the skill into skillSumVariables and the
 * character's max values. When a watched World variable changes, ReActiveSkills takes the old max
 * bonuses back, resets the total and re-runs ReActiveSkill for every owned skill. AddSkillToMan
 * and CanLearnSkill compare a skill's exp cost with the character's Experience.
 */
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using System.Linq;
using MellaVia.Engine;
using MellaVia.Engine.Variables;
using UnityEngine;

namespace MellaVia.Engine
{
	/// <summary>
	/// The Lua observers are registered in Awake, but ReActiveSkill reads _dsc, so Initiliaze must
	/// have run before a watched variable changes while an owned skill is active.
	/// </summary>
	public class ManagerSkills : PersistentSingleton<ManagerSkills>
	{
		#region Variables

		/// <summary>
		/// Holds Time.time from the latest Initiliaze call.
		/// </summary>
		private float lastTimeChanged;
		/// <summary>
		/// Lua actor name used by every GetActorField read in TakeManSkills; it stays null until
		/// Initiliaze sets it.
		/// </summary>
		private string ManName;
		/// <summary>
		/// Dialogue controller found by tag in Initiliaze; its initialDatabase is searched for the
		/// executioner actor's slot fields and for skill item records.
		/// </summary>
		private DialogueSystemController _dsc;

		#endregion

		#region MonoBehaviour

		protected override void Awake()
		{
			base.Awake();
			gameObject.name = "ManagerSkills";
			// ChaosLevel is watched too, although no tree reads it; any change still triggers a
			// full re-application. They are added once, here, as Initiliaze runs on every hero
			// reload.
			DialogueManager.AddLuaObserver("Variable['World.ChaosLevel']", LuaWatchFrequency.EveryUpdate, ReActiveSkills);
			DialogueManager.AddLuaObserver("Variable['World.Conscience']", LuaWatchFrequency.EveryUpdate, ReActiveSkills);
			DialogueManager.AddLuaObserver("Variable['World.Politics']", LuaWatchFrequency.EveryUpdate, ReActiveSkills);
			DialogueManager.AddLuaObserver("Variable['World.Worldview']", LuaWatchFrequency.EveryUpdate, ReActiveSkills);
		}

		#endregion

		#region Methods

		internal void ResetSkills()
		{
			// Fresh dictionaries replace the old ones, dropping every owned and active flag;
			// TakeManSkills refills them keyed by the new Skill objects it builds.
			PersistentSingleton<ManagerVariables>.Instance.character.skillsHave = new Dictionary<Skill, bool>();
			PersistentSingleton<ManagerVariables>.Instance.character.skillsActive = new Dictionary<Skill, bool>();
		}

		internal void ResetSkillSum()
		{
			// Rebuilds the running total from neutral values: additive fields start at 0 and
			// coefficients at 1, so ApplySkill can add or multiply each skill onto it.
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables = new Skill();

			MellaVia.Engine.Variables.Character.Internals restore = new MellaVia.Engine.Variables.Character.Internals();
			restore.Health = 0;
			restore.Stamina = 0;
			restore.Mental = 0;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.restore = restore;

			MellaVia.Engine.Variables.Character.Internals armor = new MellaVia.Engine.Variables.Character.Internals();
			// Coefficients start at 1 because ApplySkill adds only each skill's excess over 1;
			// skills at 1.2 and 1.1 give 1 + 0.2 + 0.1 = 1.3, not 1.2 × 1.1.
			armor.HealthKoeff = 1f;
			armor.StaminaKoeff = 1f;
			armor.MentalKoeff = 1f;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.armor = armor;

			MellaVia.Engine.Variables.Character.Internals max = new MellaVia.Engine.Variables.Character.Internals();
			max.Health = 0;
			max.Mental = 0;
			max.Stamina = 0;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.max = max;

			MellaVia.Engine.Variables.Character.BattleVariables battle = new MellaVia.Engine.Variables.Character.BattleVariables();
			battle.intimidationArmor = 0;
			battle.intimidationAttack = 0;
			battle.mentalArmor = 0;
			battle.mentalAttack = 0;
			battle.physicMeleeArmor = 0;
			battle.physicMeleeAttack = 0;
			battle.physicArmor = 0;
			battle.physicAttack = 0;
			battle.intimidationTriumphAttack = 0;
			battle.mentalTriumphAttack = 0;
			battle.physicMeleeTriumphAttack = 0;
			battle.physicTriumphAttack = 0;
			battle.penalty = 0;
			// penaltyKoeff is the one value ApplySkill multiplies, so it starts at 1; skills at
			// 0.9 and 0.8 give 0.72.
			battle.penaltyKoeff = 1;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle = battle;

			// The torture total starts as a new Torture and collects each skill through
			// Torture.Add.
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.torture = new MellaVia.Engine.Variables.Character.Torture();
		}

		/// <summary>
		/// Restore and max amounts, battle values and torture are summed, armor coefficients are
		/// summed as offsets from 1, and penaltyKoeff is multiplied; grestore and the flat armor
		/// values are not read here. Calling it twice for one skill counts it twice, so
		/// ReActiveSkills resets the total before re-applying.
		/// </summary>
		internal void ApplySkill(Skill skill)
		{
			//------------------------------Restore------------------------------
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.restore.Health += skill.restore.Health;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.restore.Stamina += skill.restore.Stamina;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.restore.Mental += skill.restore.Mental;

			//------------------------------Armor Koeffs------------------------------
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.armor.HealthKoeff += skill.armor.HealthKoeff - 1;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.armor.StaminaKoeff += skill.armor.StaminaKoeff - 1;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.armor.MentalKoeff += skill.armor.MentalKoeff - 1;

			//------------------------------Max Character Values------------------------------
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.max.Health += skill.max.Health;
			// Raises the hero's real max as well as the sum; ReActiveSkills takes the old sum back first.
			PersistentSingleton<ManagerVariables>.Instance.character.max.Health += skill.max.Health;
			// The UI is refreshed after each max change, passing the character's current value
			// rather than the new max.
			PersistentSingleton<GameManager>.Instance._mUI.ChangeHealth(PersistentSingleton<ManagerVariables>.Instance.character.Health);
			
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.max.Mental += skill.max.Mental;
			PersistentSingleton<ManagerVariables>.Instance.character.max.Mental += skill.max.Mental;
			PersistentSingleton<GameManager>.Instance._mUI.ChangeSanity(PersistentSingleton<ManagerVariables>.Instance.character.Sanity);
			
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.max.Stamina += skill.max.Stamina;
			PersistentSingleton<ManagerVariables>.Instance.character.max.Stamina += skill.max.Stamina;
			PersistentSingleton<GameManager>.Instance._mUI.ChangeStamina(PersistentSingleton<ManagerVariables>.Instance.character.Stamina);

			//------------------------------Battle------------------------------
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.intimidationArmor += skill.battle.intimidationArmor;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.intimidationAttack += skill.battle.intimidationAttack;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.mentalArmor += skill.battle.mentalArmor;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.mentalAttack += skill.battle.mentalAttack;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.physicMeleeArmor += skill.battle.physicMeleeArmor;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.physicMeleeAttack += skill.battle.physicMeleeAttack;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.physicArmor += skill.battle.physicArmor;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.physicAttack += skill.battle.physicAttack;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.intimidationTriumphAttack += skill.battle.intimidationTriumphAttack;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.mentalTriumphAttack += skill.battle.mentalTriumphAttack;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.physicMeleeTriumphAttack += skill.battle.physicMeleeTriumphAttack;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.physicTriumphAttack += skill.battle.physicTriumphAttack;
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.penalty += skill.battle.penalty;
			// Because this multiplies, one skill with penaltyKoeff 0 keeps the total at 0 until
			// the next ResetSkillSum.
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.battle.penaltyKoeff *= skill.battle.penaltyKoeff;

			//------------------------------Torture------------------------------
			PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.torture.Add(skill.torture);
		}

		/// <summary>
		/// Must run after the Dialogue Manager object with this tag exists, because GetComponent on
		/// a missing object throws. It runs on every hero reload; the observers that re-apply the
		/// skills loaded here were registered once, in Awake.
		/// </summary>
		internal void Initiliaze()
		{
			lastTimeChanged = Time.time;

			// Lua actor name read by TakeManSkills; ReActiveSkill and AddSkillToMan write to the
			// "Executioner" actor by a literal of the same text.
			ManName = "Executioner";
			_dsc = GameObject.FindGameObjectWithTag("Dialogue Manager Custom").GetComponent<DialogueSystemController>();
			// Skills load immediately, so the character's dictionaries and totals match the Lua
			// slots once Initiliaze returns.
			TakeManSkills();
		}

		/// <summary>
		/// Callback for the World variables registered in Awake; newValue is ignored and
		/// ReActiveSkill reads the current values itself.
		/// </summary>
		private void ReActiveSkills(LuaWatchItem luaWatchItem, Lua.Result newValue)
		{
			MellaVia.Engine.Variables.Character man = PersistentSingleton<ManagerVariables>.Instance.character;
			// ApplySkill raised both the character's max and the total, so the total comes off
			// first; max.Health 120 with a summed 20 drops to 100, then an active skill adds the
			// 20 back while an inactive one leaves 100.
			man.max.Health -= man.skillSumVariables.max.Health;
			man.max.Mental -= man.skillSumVariables.max.Mental;
			man.max.Stamina -= man.skillSumVariables.max.Stamina;
			ResetSkillSum();
			// Only owned skills are reconsidered; a skill not owned keeps whatever flag
			// skillsActive already holds.
			foreach (var skill in PersistentSingleton<ManagerVariables>.Instance.character.skillsHave)
			{
				if (skill.Value)
				{
					ReActiveSkill(skill.Key);
				}
			}
		}

		/// <summary>
		/// Recomputes whether an owned skill is active from its tree and rank, then applies it if
		/// so.
		/// </summary>
		private void ReActiveSkill(Skill _skill)
		{
			// A tree outside these six cases leaves the skill's existing skillsActive entry
			// unchanged.
			switch (_skill.tree)
			{
				// Each pair of trees shares one World variable with opposite signs: Rationalism
				// rank 2 is active when Worldview is 2 or more, Mysticism rank 2 when Worldview is
				// -2 or less, and Worldview 0 leaves both off for ranks of 1 and up.
				case Tree.Rationalism:
					PersistentSingleton<ManagerVariables>.Instance.character.skillsActive[_skill] = _skill.rank <= DialogueLua.GetVariable("World.Worldview").AsInt;
					break;
				case Tree.Mysticism:
					PersistentSingleton<ManagerVariables>.Instance.character.skillsActive[_skill] = -_skill.rank >= DialogueLua.GetVariable("World.Worldview").AsInt;
					break;
				case Tree.Monarchy:
					PersistentSingleton<ManagerVariables>.Instance.character.skillsActive[_skill] = _skill.rank <= DialogueLua.GetVariable("World.Politics").AsInt;
					break;
				case Tree.Revolution:
					PersistentSingleton<ManagerVariables>.Instance.character.skillsActive[_skill] = -_skill.rank >= DialogueLua.GetVariable("World.Politics").AsInt;
					break;
				case Tree.Humanity:
					PersistentSingleton<ManagerVariables>.Instance.character.skillsActive[_skill] = _skill.rank <= DialogueLua.GetVariable("World.Conscience").AsInt;
					break;
				case Tree.Sociopathy:
					PersistentSingleton<ManagerVariables>.Instance.character.skillsActive[_skill] = -_skill.rank >= DialogueLua.GetVariable("World.Conscience").AsInt;
					break;
			}

			// Only an active result touches Lua or the totals; an inactive one changes nothing
			// else here.
			if (PersistentSingleton<ManagerVariables>.Instance.character.skillsActive[_skill])
			{
				int slot = -1;
				// Searches the initial database, not the runtime Lua table, for the actor whose
				// SkillsSetSlot_ fields say which slot holds this skill's Articy Id.
				Actor man = _dsc.initialDatabase.actors.Find(x => x.fields.Exists(y => y.title == "technicalName" && y.value == "executioner"));
				if (man != null)
				{
					// Takes the number after the prefix in the matching field's title:
					// "SkillsSetSlot_3" gives slot 3, which selects the Lua field SkillActive_3.
					int.TryParse(man.fields.Find(x => x.value == _skill.articyId && x.title.Contains("SkillsSetSlot_")).title.Replace("SkillsSetSlot_", string.Empty), out slot);
					if (slot != -1)
					{
						// Set as the string "True"; TakeManSkills reads the same field back with
						// AsBool.
						DialogueLua.SetActorField("Executioner", "SkillActive_" + slot, "True");
					}
				}

				DebugLogging.LogError("Apply skill - " + _skill.technicalName + " Rank - " + _skill.rank + " Tree - " + _skill.tree.ToString() + " Active? - " + PersistentSingleton<ManagerVariables>.Instance.character.skillsActive[_skill]);
				// Within this class ApplySkill is called only here, so each addition to the totals
				// has passed the active check above.
				ApplySkill(_skill);
			}
		}

		/// <summary>
		/// Rebuilds the skill state from scratch out of the Lua actor named ManName, so Initiliaze
		/// must have set ManName and _dsc first.
		/// </summary>
		internal void TakeManSkills()
		{
			// Slots are numbered from 1 to this count; a count of 0 skips the loop and leaves both
			// dictionaries empty.
			int skillCount = DialogueLua.GetActorField(ManName, "SkillSetSlotsCount").AsInt;

			// Both resets come first so the loop adds into empty dictionaries and a neutral total.
			ResetSkills();
			ResetSkillSum();

			Skill cSkill = new Skill();

			for (int i = 1; i <= skillCount; i++)
			{
				// Slots whose stored id equals this literal are skipped and get no dictionary
				// entry.
				if (DialogueLua.GetActorField(ManName, "SkillsSetSlot_" + i).AsString != "0x0000000000000000")
				{
					// Finds the database item whose "Articy Id" field matches the slot's value,
					// takes its "Name" field, and builds the skill from the Lua item entry of that
					// name.
					cSkill = TakeSkillFromBase(_dsc.initialDatabase.items[_dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetActorField(ManName, "SkillsSetSlot_" + i).AsString))].fields.Find(x => x.title == "Name").value);
					PersistentSingleton<ManagerVariables>.Instance.character.skillsHave.Add(cSkill, DialogueLua.GetActorField(ManName, "SkillHave_" + i).AsBool);
					// The stored active flag is only a starting value; ReActiveSkill below
					// overwrites it for owned skills.
					PersistentSingleton<ManagerVariables>.Instance.character.skillsActive.Add(cSkill, DialogueLua.GetActorField(ManName, "SkillActive_" + i).AsBool);
					if (DialogueLua.GetActorField(ManName, "SkillHave_" + i).AsBool)
					{
						ReActiveSkill(cSkill);
					}
				}
			}
		}

		/// <summary>
		/// Buys the skill whose combined technicalName matches Name when Experience covers its exp
		/// cost.
		/// </summary>
		public void AddSkillToMan(string Name)
		{
			Skill skill = PersistentSingleton<ManagerVariables>.Instance.character.skillsHave.Keys.FirstOrDefault(x => x.technicalName == Name);
			// The comparison includes equality: a cost of 50 with 50 Experience passes.
			if (skill.exp <= PersistentSingleton<ManagerVariables>.Instance.character.Experience)
			{
				int slot = -1;
				Actor man = _dsc.initialDatabase.actors.Find(x => x.fields.Exists(y => y.title == "technicalName" && y.value == "executioner"));
				if (man != null)
				{
					int.TryParse(man.fields.Find(x => x.value == skill.articyId && x.title.Contains("SkillsSetSlot_")).title.Replace("SkillsSetSlot_", string.Empty), out slot);
					if (slot != -1)
					{
						// This Lua write happens before the skillsActive check below.
						DialogueLua.SetActorField("Executioner", "SkillHave_" + slot, "True");
					}
				}

				// Experience is charged, ownership set and the skill activated only when the skill
				// has a skillsActive entry, which TakeManSkills creates for each loaded slot.
				if (PersistentSingleton<ManagerVariables>.Instance.character.skillsActive.ContainsKey(skill))
				{
					// Passes the negative cost to SetExperience.
					PersistentSingleton<ManagerVariables>.Instance.SetExperience(-skill.exp);
					PersistentSingleton<ManagerVariables>.Instance.character.skillsHave[skill] = true;
					ReActiveSkill(skill);
					PersistentSingleton<AnalyticManager>.Instance.ReportCustomEvent(AnalyticManager.AnalyticEventName.UnlockSkill, new Dictionary<string, object>() { { "skill_name", Name } });
				}
			}
		}

		/// <summary>
		/// Builds a standalone Skill from the Lua item entry named skillName; nothing is stored
		/// here, so the caller keeps the result.
		/// </summary>
		public Skill TakeSkillFromBase(string skillName)
		{
			Skill skill = new Skill();
			
			// The prefix field's value is appended after the name, e.g. "axe" and "_2" give
			// "axe_2"; AddSkillToMan and CanLearnSkill match on this combined string.
			skill.technicalName = DialogueLua.GetItemField(skillName, "technicalName").AsString + DialogueLua.GetItemField(skillName, "technicalNamePrefix").AsString;
			skill.articyId = DialogueLua.GetItemField(skillName, "Articy Id").AsString;
			skill.exp = DialogueLua.GetItemField(skillName, "Exp").AsInt;
			skill.rank = DialogueLua.GetItemField(skillName, "Rank").AsInt;
			// The integer field is cast straight to Tree, so it must hold one of the values
			// ReActiveSkill switches on for the skill ever to be activated.
			skill.tree = (Tree)DialogueLua.GetItemField(skillName, "Tree").AsInt;

			MellaVia.Engine.Variables.Character.Internals max = new MellaVia.Engine.Variables.Character.Internals();
			max.Health = DialogueLua.GetItemField(skillName, "MaxHealth").AsInt;
			max.Stamina = DialogueLua.GetItemField(skillName, "MaxStamina").AsInt;
			max.Mental = DialogueLua.GetItemField(skillName, "MaxMental").AsInt;
			skill.max = max;

			MellaVia.Engine.Variables.Character.Internals armor = new MellaVia.Engine.Variables.Character.Internals();
			// Flat armor values and coefficients are both read, but ApplySkill adds only the
			// coefficients.
			armor.Health = DialogueLua.GetItemField(skillName, "HealthArmor").AsInt;
			armor.Mental = DialogueLua.GetItemField(skillName, "MentalArmor").AsInt;
			armor.Stamina = DialogueLua.GetItemField(skillName, "StaminaArmor").AsInt;
			armor.HealthKoeff = DialogueLua.GetItemField(skillName, "HealthArmorKoeff").AsFloat;
			armor.MentalKoeff = DialogueLua.GetItemField(skillName, "MentalArmorKoeff").AsFloat;
			armor.StaminaKoeff = DialogueLua.GetItemField(skillName, "StaminaArmorKoeff").AsFloat;
			skill.armor = armor;
	    
			MellaVia.Engine.Variables.Character.Internals restore = new MellaVia.Engine.Variables.Character.Internals();
			restore.Health = DialogueLua.GetItemField(skillName, "Health").AsInt;
			restore.Mental = DialogueLua.GetItemField(skillName, "Mental").AsInt;
			restore.Stamina = DialogueLua.GetItemField(skillName, "Stamina").AsInt;
			restore.HealthKoeff = DialogueLua.GetItemField(skillName, "HealthRestoreKoeff").AsFloat;
			restore.MentalKoeff = DialogueLua.GetItemField(skillName, "MentalRestoreKoeff").AsFloat;
			restore.StaminaKoeff = DialogueLua.GetItemField(skillName, "StaminaRestoreKoeff").AsFloat;

			skill.restore = restore;

			MellaVia.Engine.Variables.Character.Internals grestore = new MellaVia.Engine.Variables.Character.Internals();
			grestore.Health = DialogueLua.GetItemField(skillName, "GHealthRestore").AsInt;
			grestore.Mental = DialogueLua.GetItemField(skillName, "GMentalRestore").AsInt;
			grestore.Stamina = DialogueLua.GetItemField(skillName, "GStaminaRestore").AsInt;
			skill.grestore = grestore;

			skill.torture = new MellaVia.Engine.Variables.Character.Torture();
			// The fresh Torture above only serves to call GetFromBaseItem, whose result replaces
			// it.
			skill.torture = skill.torture.GetFromBaseItem(skillName);

			MellaVia.Engine.Variables.Character.BattleVariables battle = new MellaVia.Engine.Variables.Character.BattleVariables();
			battle.intimidationArmor = DialogueLua.GetItemField(skillName, "BattleIntimidation_Armor").AsInt;
			battle.intimidationAttack = DialogueLua.GetItemField(skillName, "BattleIntimidation_Attack").AsInt;
			battle.mentalArmor = DialogueLua.GetItemField(skillName, "BattleMental_Armor").AsInt;
			battle.mentalAttack = DialogueLua.GetItemField(skillName, "BattleMental_Attack").AsInt;
			battle.physicMeleeArmor = DialogueLua.GetItemField(skillName, "BattlePhysic_Melee_Armor").AsInt;
			battle.physicMeleeAttack = DialogueLua.GetItemField(skillName, "BattlePhysic_Melee_Attack").AsInt;
			battle.physicArmor = DialogueLua.GetItemField(skillName, "BattlePhysic_Armor").AsInt;
			battle.physicAttack = DialogueLua.GetItemField(skillName, "BattlePhysic_Attack").AsInt;
			battle.intimidationTriumphAttack = DialogueLua.GetItemField(skillName, "BattleTriumphIntimidation_Attack").AsInt;
			battle.mentalTriumphAttack = DialogueLua.GetItemField(skillName, "BattleTriumphMental_Attack").AsInt;
			battle.physicMeleeTriumphAttack = DialogueLua.GetItemField(skillName, "BattleTriumphPhysic_Melee_Attack").AsInt;
			battle.physicTriumphAttack = DialogueLua.GetItemField(skillName, "BattleTriumphPhysic_Attack").AsInt;
			battle.penalty = DialogueLua.GetItemField(skillName, "BattlePenalty").AsInt;
			// ApplySkill multiplies this into the total, so a skill meant to leave penalties alone
			// needs 1 here; a missing value read as 0 would zero the total.
			battle.penaltyKoeff = DialogueLua.GetItemField(skillName, "BattlePenaltyKoeff").AsFloat;
			skill.battle = battle;

	        return skill;
		}

		/// <summary>
		/// Returns null when the skill is owned, true when Experience covers its cost, false
		/// otherwise; a cost of 50 with 40 Experience returns false.
		/// </summary>
		public bool? CanLearnSkill(string Name)
		{
			Skill skill = PersistentSingleton<ManagerVariables>.Instance.character.skillsHave.Keys.FirstOrDefault(x => x.technicalName == Name);
			// Ownership is checked first, so an owned skill reports null even when affordable.
			if (PersistentSingleton<ManagerVariables>.Instance.character.skillsHave[skill])
			{
				return null;
			}
			if (skill.exp <= PersistentSingleton<ManagerVariables>.Instance.character.Experience)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same Experience value that AddSkillToMan and CanLearnSkill compare costs against.
		/// </summary>
		public int GetCharacterExperience()
		{
			return PersistentSingleton<ManagerVariables>.Instance.character.Experience;
		}

		#endregion
	}
}
