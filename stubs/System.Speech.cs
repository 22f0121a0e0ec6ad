// Stand-in for Windows' speech engine: hands the speaking on to espeak-ng.
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace System.Speech.Synthesis
{
    public class VoiceInfo
    {
        public string Name;
        public CultureInfo Culture;
    }

    public class InstalledVoice
    {
        public VoiceInfo VoiceInfo;
        /// <summary>
        /// Read-only and tied to a matched culture, unlike System.Speech, where Enabled is
        /// settable.
        /// </summary>
        public bool Enabled => VoiceInfo.Culture != null;
    }

    public class SpeechSynthesizer : IDisposable
    {
        private string voice, output;

        /// <summary>
        /// No range check here, unlike System.Speech, which throws for rates outside -10 to 10.
        /// </summary>
        public int Rate { get; set; }

        public InstalledVoice[] GetInstalledVoices()
        {
            var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            return Run("--voices", "").Trim().Split('\n').Skip(1)
                .Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Select(columns => new InstalledVoice
                {
                    VoiceInfo = new VoiceInfo
                    {
                        Name = columns[3].Replace('_', ' '),
                        Culture = cultures.FirstOrDefault(culture => culture.Name.ToLower() == columns[1].ToLower())
                    }
                })
                .ToArray();
        }

        public void SelectVoice(string name) => voice = name;

        public void SetOutputToWaveFile(string path)
        {
            File.Create(path).Dispose();
            output = path;
        }

        public void SetOutputToNull() => output = null;

        public void Speak(string text) => Run($"-v \"{voice}\" -s {175 + Rate * 10} -w \"{output}\" --stdin", text);

        /// <summary>
        /// Releases nothing, unlike System.Speech, which frees its engine here.
        /// </summary>
        public void Dispose()
        {
        }

        private static string Run(string arguments, string input)
        {
            var start = new ProcessStartInfo("espeak-ng", arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                var result = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new IOException();
                }

                return result;
            }
        }
    }
}
