/*
 * A button that asks the Machine to check its solution. Its hover color is green only when exactly
 * 12 pieces are placed, the same count CheckSolution requires.
 */
using Data;
using Spaceship.Props;
using UnityEngine;

namespace PuzzleE
{
    public class ButtonMachine : Selectable
    {
        public Machine machine;

        protected override void Update()
        {
            base.Update();
            selectableData.hoverColor = machine.nbPiecesPlaced == 12 ? Color.green : Color.red;
        }

        public void Utiliser()
        {
            machine.CheckSolution();
        }
    }
}
