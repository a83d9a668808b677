/*
 * A selectable wheel that calls UseWheel(true) on the scene's EnigmeGenerateur while EnigmeIsEnded
 * returns false.
 */
using Spaceship.Props;

namespace Objects
{
    public class VolantSalleMachine : Selectable
    {
        public void TurnWheel()
        {
            if (!FindObjectOfType<EnigmeGenerateur>().EnigmeIsEnded())
            {
                FindObjectOfType<EnigmeGenerateur>().UseWheel(true);
            }
        }
        
    }
}
