// Stands in for the native video encoder that FunctionRecode loads (DoEncodeHD5): it hands the
// encoding to Debian's ffmpeg with the values the program passes (codec, size, crop, encoder
// mode, data rate, quantiser, speed, demo logo) and writes the encoded video with the source's
// audio into the output file, whose extension names the container.
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace StandIns.Recode
{
    public static class Encoder
    {
        public static string Executable = "ffmpeg";

        /// <summary>
        /// 0 when the output file is written; else ffmpeg's exit code, with its messages in the
        /// log file.
        /// </summary>
        public static int DoEncodeHD5(string logfile, bool addDemoLogo, string inFile, int codecInput, int inWidth, int inHeight, double inFrameRate,
            string outFile, int codecOutput, double outFrameRate, int outWidth, int outHeight, int sarWidth, int sarHeight,
            int cropX, int cropY, int cropRight, int cropBottom, int profile, int encoderMode, int bitrate, int quantParameterI, int perfQuality)
        {
            string filters = "";
            if (cropX + cropY + cropRight + cropBottom > 0)
                filters += string.Format(",crop=iw-{0}:ih-{1}:{2}:{3}", cropX + cropRight, cropY + cropBottom, cropX, cropY);
            if (outWidth > 0)
                filters += string.Format(",scale={0}:{1}", outWidth, outHeight);
            if (addDemoLogo)
                filters += ",drawbox=x=iw*3/4:y=ih/20:w=iw/5:h=ih/10:color=white@0.7:t=fill";

            string codec = codecOutput == 0 ? "mpeg2video" : codecOutput == 2 ? "libx265" : "libx264";
            string rate;
            if (encoderMode == 1)
                rate = codecOutput == 0 ? "-q:v " + System.Math.Min(31, System.Math.Max(1, quantParameterI / 4)) : "-crf " + quantParameterI;
            else
                rate = "-b:v " + bitrate + (encoderMode == 0 ? " -minrate " + bitrate + " -maxrate " + bitrate + " -bufsize " + bitrate : "");
            string speed = codecOutput == 0 ? "" : " -preset " + (perfQuality >= 15 ? "slow" : perfQuality >= 9 ? "medium" : "veryfast");

            string arguments = string.Format(CultureInfo.InvariantCulture,
                "-hide_banner -loglevel error -y -i \"{0}\" -map 0:v:0 -map 0:a? -c:a copy -r {1} -fps_mode passthrough -c:v {2} {3}{4}{5} \"{6}\"",
                inFile, outFrameRate, codec, rate, speed, filters.Length > 0 ? " -vf " + filters.Substring(1) : "", outFile);
            var info = new ProcessStartInfo(Executable, arguments) { UseShellExecute = false, RedirectStandardError = true, CreateNoWindow = true };
            using (var process = Process.Start(info))
            {
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                File.WriteAllText(logfile, errors);
                return process.ExitCode;
            }
        }
    }
}
