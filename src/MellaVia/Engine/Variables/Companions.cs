/*
 * Plain flags and relationship counters for the three companions: whether each is dead, whether
 * each is with the hero, and a relationship number for each.
 */
namespace MellaVia.Engine.Variables
{
    /// <summary>
    /// Состояния компаньонок
    /// </summary>
    public class Companions
    {
        public bool IsAssistantDead;

        public bool IsAssistantWithMe;

        public bool IsDogDead;

        public bool IsDogWithMe;

        public bool IsGirlDead;

        public bool IsGirlWithMe;

        public int RelationshipAssistant;

        public int RelationshipDog;

        public int RelationshipGirl;
    }
}
