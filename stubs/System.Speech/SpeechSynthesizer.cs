// 替身(stand-in)：System.Speech 的语音合成（Mono 没有 System.Speech）。
// SpeakAsync 交给 espeak-ng 朗读（已安装时）；没有 espeak-ng 时不出声。
using System;
using System.Diagnostics;

namespace System.Speech.Synthesis
{
    public sealed class SpeechSynthesizer : IDisposable
    {
        /// <summary>
        /// 语速（-10至10，0为正常）
        /// </summary>
        public int Rate { get; set; }

        /// <summary>
        /// 音量（0至100）
        /// </summary>
        public int Volume { get; set; } = 100;

        /// <summary>
        /// 异步朗读文字，不等待读完
        /// </summary>
        public void SpeakAsync(string textToSpeak)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo("espeak-ng");
                // Null text and out-of-range Rate or Volume pass here, where System.Speech throws
                // ArgumentNullException or ArgumentOutOfRangeException.
                psi.Arguments = "-v cmn -s " + (175 + Rate * 15) + " -a " + Volume + " \"" + (textToSpeak ?? "").Replace("\"", "") + "\"";
                psi.UseShellExecute = false;
                Process.Start(psi);
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
        }
    }
}
