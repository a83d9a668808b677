/*
 * Tests the room's dictaphone on the shared scene. Walking forward brings it under the view, and a
 * click starts its recording with timed subtitles. The end of the sound, a second click, or a
 * different track number each change what is posted to the sound engine and what is shown.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Dictaphones and their subtitles.</summary>
    public class DictaphoneTests : SceneTest
    {
        private readonly GameScene.Room _room;

        public DictaphoneTests() => _room = GameScene.BuildRoom();

        [Fact]
        public void ClickedDictaphonePlaysItsRecordingWithSubtitlesUntilItEnds()
        {
            // A short walk forward brings the dictaphone under the view, and the extra frame lets
            // the hover label update.
            Hold(0.2f, KeyCode.Z);
            Step();
            Assert.Equal("Ecouter", Frame.Hovered.labels[0].text);

            Click();
            Assert.Equal(new[] { "Dictaphone_On", "Dictaphone1" }, Posted);
            Assert.Equal("Eteindre", _room.Dictaphone.selectableData.label);

            // Records each subtitle only when it differs from the last one, so a line shown for
            // many frames is recorded once.
            var lines = new List<string>();
            for (int i = 0; i < 6 * 60; i++)
            {
                if (lines.LastOrDefault() != Frame.Subtitles.text) lines.Add(Frame.Subtitles.text);
                Step();
            }
            Assert.Equal(new[]
            {
                "- Journal de bord de la famille Stone -",
                "Ici James, et nous sommes au treizième jour de l'expédition.",
                "Pour le moment, la famille se porte bien,",
            }, lines);

            // An ended sound calls back only on a frame after the one it ended in, so two steps
            // let the dictaphone see the end and post its off event.
            AkSoundEngine.EndEvent("Dictaphone1");
            Step(2);
            Assert.Equal("Dictaphone1_Off", Posted.Last());
            Assert.Equal("Ecouter", _room.Dictaphone.selectableData.label);

            Click();
            Assert.Equal("Dictaphone1", Posted.Last());
        }

        [Fact]
        public void SecondClickStopsTheRecordingAndClearsTheSubtitles()
        {
            Hold(0.2f, KeyCode.Z);
            Click();
            Wait(3f);
            Click();

            // Only the first four events are checked, in order.
            Assert.Equal(new[] { "Dictaphone_On", "Dictaphone1", "Dictaphone_Off", "Dictaphone1_Off" }, Posted.Take(4));
            Assert.DoesNotContain(AkSoundEngine.Playing, i => i.EventName == "Dictaphone1");
            Assert.Equal("", Frame.Subtitles.text);
            Assert.Equal("Ecouter", _room.Dictaphone.selectableData.label);
            // The stopped recording's later subtitles must not come back.
            Wait(6f);
            Assert.Equal("", Frame.Subtitles.text);
        }

        [Fact]
        public void SecondSpeakerLinesAreTinted()
        {
            // Track 3 has a second speaker whose lines are tinted.
            _room.Dictaphone.NumPisteAudio = 3;
            Hold(0.2f, KeyCode.Z);
            Click();
            Assert.Equal(Color.white, Frame.Subtitles.color);
            Wait(8f);
            Assert.Equal("Vous allez donc leur envoyer un signal crypté de niveau 3 et,", Frame.Subtitles.text);
            Assert.Equal(new Color(0.8f, 0.8f, 1f), Frame.Subtitles.color);
        }
    }
}
