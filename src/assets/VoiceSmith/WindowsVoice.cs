/*
 * Reads one JSON request from standard input, acts on its "action" field and reports the outcome
 * through the exit code. "voices" writes a JSON array of the enabled installed voices, with name
 * and culture, to standard output. "speak" renders text to a WAV file using the requested voice
 * and rate. Any other action returns 2, and any exception returns 1 with a fixed message on
 * standard error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Speech.Synthesis;
using System.Text;
using System.Web.Script.Serialization;

internal static class WindowsVoice
{
    private static int Main()
    {
        // Passing false omits the byte order mark, so the JSON output begins with its first
        // character.
        Console.InputEncoding = new UTF8Encoding(false);
        Console.OutputEncoding = new UTF8Encoding(false);

        var serializer = new JavaScriptSerializer();
        try
        {
            var requestText = Console.In.ReadToEnd();
            var request = serializer.Deserialize<Dictionary<string, object>>(requestText);
            using (var synthesizer = new SpeechSynthesizer())
            {
                // A missing key throws here, which the catch turns into exit code 1.
                var action = Convert.ToString(request["action"]);
                if (action == "voices")
                {
                    var voices = synthesizer.GetInstalledVoices()
                        .Where(voice => voice.Enabled)
                        .Select(voice => new
                        {
                            name = voice.VoiceInfo.Name,
                            culture = voice.VoiceInfo.Culture.Name
                        })
                        .ToArray();
                    Console.Write(serializer.Serialize(voices));
                    return 0;
                }

                if (action == "speak")
                {
                    synthesizer.SelectVoice(Convert.ToString(request["voice"]));
                    // A rate outside -10 to 10 makes the synthesizer throw, which also ends in
                    // exit code 1.
                    synthesizer.Rate = Convert.ToInt32(request["rate"]);
                    synthesizer.SetOutputToWaveFile(Convert.ToString(request["output"]));
                    synthesizer.Speak(Convert.ToString(request["text"]));
                    // Detaching the output closes the wave file before the process returns.
                    synthesizer.SetOutputToNull();
                    return 0;
                }
            }

            // Reached for any action other than "voices" or "speak".
            return 2;
        }
        catch
        {
            Console.Error.Write("Voice synthesis failed.");
            return 1;
        }
    }
}
