/*
 * A selectable box that offers either an open or a close action, never both, and plays its lid
 * animation forward or backward to match. Awake registers both actions with only opening enabled.
 */
using Spaceship.Props;
using UnityEngine;

namespace Objects
{
    public class Boitier : OldSelectable
    {
        public Animator anim;

        public override void Awake()
        {
            base.Awake();
            AddFunctionSelectable(Ouvrir, true);
            AddFunctionSelectable(Fermer, false);

        }

        public override void Update()
        {
            base.Update();
        }

        void Ouvrir()
        {
            Open();
        }

        void Fermer()
        {
            Close();
        }
        
        public void Open()
        {
            anim.Play("Top_Boitier");
            // Close plays the same Top_Boitier state with Direction -1, so this parameter alone
            // decides which way the lid moves.
            anim.SetFloat("Direction" , 1);
            DictionaryBoolFunctions["Ouvrir"] = false;
            DictionaryBoolFunctions["Fermer"] = true;
        }
        
        public void Close()
        {
            anim.Play("Top_Boitier");
            anim.SetFloat("Direction" , -1);
            DictionaryBoolFunctions["Ouvrir"] = true;
            DictionaryBoolFunctions["Fermer"] = false;
        }
    }
}
