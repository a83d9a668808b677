using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: lays out the game scene's frame and one room, then plays one frame per line of
    /// standard input and prints the sounds posted, the subtitles and the hovered label.
    /// </summary>
    public static class Program
    {
        /// <summary>Seconds of game time in one frame.</summary>
        public const float FrameTime = 0.1f;

        public static void Main()
        {
            Host.Reset();
            var frame = GameScene.BuildFrame();
            GameScene.BuildRoom();

            int posted = 0;
            string subtitle = "", hovered = "";
            void Report()
            {
                foreach (var instance in AkSoundEngine.Posted.Skip(posted))
                    Console.WriteLine($"sound: {instance.EventName}");
                posted = AkSoundEngine.Posted.Count;
                if (frame.Subtitles.text != subtitle)
                {
                    subtitle = frame.Subtitles.text;
                    Console.WriteLine($"subtitle: {subtitle}");
                }
                var label = frame.Hovered.labels[0].enabled ? frame.Hovered.labels[0].text : "";
                if (label != hovered)
                {
                    hovered = label;
                    Console.WriteLine($"hovered: {hovered}");
                }
            }

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Host.ReleaseAll();
                float wait = 0;
                foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (word.StartsWith("look="))
                    {
                        var d = word.Substring(5).Split(',');
                        Host.MoveMouse(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture));
                    }
                    else if (word.StartsWith("wait="))
                        wait = float.Parse(word.Substring(5), CultureInfo.InvariantCulture);
                    else if (word.StartsWith("end="))
                        AkSoundEngine.EndEvent(word.Substring(4));
                    else if (Enum.TryParse(word, true, out KeyCode key))
                        Host.Press(key);
                    else
                        Console.Error.WriteLine($"unknown input: {word}");
                }
                if (wait > 0)
                {
                    Host.ReleaseAll();
                    for (float t = 0; t < wait - 1e-4f; t += FrameTime)
                    {
                        Host.Step(FrameTime);
                        Report();
                    }
                }
                else
                {
                    Host.Step(FrameTime);
                    Report();
                }
            }
        }
    }
}
