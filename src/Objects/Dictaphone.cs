/*
 * A selectable dictaphone that toggles playback of its numbered recording. It switches its label
 * between Ecouter and Eteindre and starts or stops the subtitles. Playback is posted with an
 * end-of-event callback. If the recording finishes by itself, that callback posts the _Off event
 * and resets the state and label.
 */
using Spaceship.Props;
using UnityEngine;

namespace Objects
{
    public class Dictaphone : Selectable
    {

        public int NumPisteAudio;
        bool _playing = false;
        public void ToggleDictaphone()
        {
            if (_playing)
                TurnOff();
            else
                TurnOn();

            // The flag flips after the action, so the next toggle does the opposite.
            _playing = !_playing;
        }

        private void CallBack(object cookie, AkCallbackType _type, object info)
        {
            AkSoundEngine.PostEvent("Dictaphone" + NumPisteAudio + "_Off", gameObject);
            // Resetting here keeps the next toggle as a turn-on after playback ends by itself.
            _playing = false;
            selectableData.label = "Ecouter";
        }

        void TurnOn()
        {
            selectableData.label = "Eteindre";
            AkSoundEngine.PostEvent("Dictaphone_On", gameObject);
            // AK_EndOfEvent makes Wwise call CallBack when this recording's event ends.
            AkSoundEngine.PostEvent("Dictaphone" + NumPisteAudio, gameObject, (uint)AkCallbackType.AK_EndOfEvent, CallBack,null);
            Common.Subtitles.PlaySubtitles(NumPisteAudio);
        }

        void TurnOff()
        {
            selectableData.label = "Ecouter";
            AkSoundEngine.PostEvent("Dictaphone_Off", gameObject);
            // Stops the numbered recording before posting its _Off event.
            AkSoundEngine.ExecuteActionOnEvent("Dictaphone" + NumPisteAudio, AkActionOnEventType.AkActionOnEventType_Stop);
            AkSoundEngine.PostEvent("Dictaphone" + NumPisteAudio + "_Off", gameObject);
            Common.Subtitles.StopSubtitles();
        }
    }
}
