/*
 * A selectable computer that cycles through switch on, use and switch off, with each action
 * enabling only the next valid ones. Using it starts the Use animation and types a fixed message
 * onto the screen, and switching off restores the light and erases the text at the same rate. The
 * screen image hides when AlertObservers receives AnimEnded.
 */
using Spaceship.Props;
using UnityEngine;
using UnityEngine.UI;

namespace Objects
{
	public class Computer : OldSelectable
	{
		public Light    lightPc;
		public Text     TextScreen;
		public RawImage Image;
		
		public Animator my_Anim;

		private bool usePc;
		private float sizeText;
		private Color color;
		/// <summary>
		/// Starts empty so Substring(0, 0) is valid before the first use; TurnOff leaves it set so
		/// the text can shrink away.
		/// </summary>
		private string targetName = "";
		
		public override void Awake()
		{
			base.Awake();
			AddFunctionSelectable(Allumer, true);
			AddFunctionSelectable(Utiliser, false);
			AddFunctionSelectable(Eteindre, false);
			
			Image.enabled = false;

			color = lightPc.color;
		}

		public override void Update()
		{
			base.Update();
			// Moves by UIParameter.speedTextPc characters per second, clamped between 0 and the
			// message length; at speed 20 with 0.05 s frames it changes by one character per
			// frame.
			sizeText = !usePc ? Mathf.Max(sizeText - (Time.deltaTime * UIParameter.speedTextPc), 0) : Mathf.Min(sizeText + Time.deltaTime * UIParameter.speedTextPc, targetName.Length);
			
			TextScreen.text = targetName.Substring(0, (int)sizeText);
		}
		
		private void Utiliser()
		{
			UseComputer();
		}
		
		private void Allumer()
		{
			TurnOn();
			
		}
		
		private void Eteindre()
		{
			TurnOff();

		}
		
		public void UseComputer()
		{
			usePc = true;
			
			targetName = "Il n'y a rien.";
			my_Anim.SetBool("Use", true);
			
			DictionaryBoolFunctions["Allumer"] = false;
			DictionaryBoolFunctions["Utiliser"] = false;
			DictionaryBoolFunctions["Eteindre"] = true;
			
			AkSoundEngine.PostEvent("Pc_Text", gameObject);
		}
		
		public void TurnOn()
		{
			lightPc.color = new Color(0.06f, 0.2f, 0, 0.5f);
			Image.enabled = true;
			
			DictionaryBoolFunctions["Allumer"] = false;
			DictionaryBoolFunctions["Utiliser"] = true;
			DictionaryBoolFunctions["Eteindre"] = true;
			
			AkSoundEngine.PostEvent("Pc_TurnOn", gameObject);
		}
		
		public void TurnOff()
		{
			usePc = false;
			lightPc.color = color;
			my_Anim.SetBool("Use", false);
			
			DictionaryBoolFunctions["Allumer"] = true;
			DictionaryBoolFunctions["Utiliser"] = false;
			DictionaryBoolFunctions["Eteindre"] = false;
			
			AkSoundEngine.PostEvent("Pc_Text", gameObject);
		}
		
		
		public void AlertObservers(string message)
		{
			if (message.Equals("AnimEnded"))
			{
				Image.enabled = false;
			}
		}
	}
}
