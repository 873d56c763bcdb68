/*
 * Four prologue story flags, all false until set.
 */
namespace MellaVia.Engine.Variables
{
    public class Prologue
    {
        public bool AttackGuard;

        public bool FirstEnemy;

        public bool Patricide;

        public bool SonOfTraitor;
    }
}
