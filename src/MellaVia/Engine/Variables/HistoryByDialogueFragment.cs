/*
 * A snapshot record keyed by a dialogue fragment id. It holds the day, the hero's stats, world
 * values and money, plus item and count lists that start empty rather than null.
 */
using System.Collections.Generic;

namespace MellaVia.Engine.Variables
{
    /// <summary>
    /// Сумма всех статистик, выдается по каждому диалоговому фрагменту
    /// </summary>
    public class HistoryByDialogueFragment
    {
        public string idDialogueFragment;

        public int day;

        public int stamina;

        public int health;

        public int sanity;

        public int expirience;

        public int chaosLevel;

        public int conscience;

        public int politics;

        public int worldView;

        public int money;

        public List<ItemLua> items = new List<ItemLua>();

        public List<int> itemsCount = new List<int>();
    }
}
