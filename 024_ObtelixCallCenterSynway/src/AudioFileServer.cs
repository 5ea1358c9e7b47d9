/*
 * Copies one recorded call's audio from a recording server into a local folder through the native
 * ECVLogEx.dll library. GetAudioFile runs the library calls in a fixed order: it points the
 * library at the server, initialises it, asks it to copy the record to userPath as a .wav file,
 * then closes and uninitialises it. It returns the local path when the copy succeeds and an empty
 * string otherwise.
 */
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace Obtelix.CallCenter.Synway
{
    public class AudioFileServer
    {

        /// <summary>
        /// Every DllImport below binds to this library by name with ANSI strings and the stdcall
        /// convention, so the DLL must be loadable by the process at the first call.
        /// </summary>
        private const string _fileDll = "ECVLogEx.dll";

        [DllImport(_fileDll, EntryPoint = "rdmGetPathEx", SetLastError = false,
            CharSet = CharSet.Ansi, ExactSpelling = false,
            CallingConvention = CallingConvention.StdCall)]
        private static extern int rdmGetPathEx(int port, string szRecordId, StringBuilder szPath, int BufferSize);

        [DllImport(_fileDll, EntryPoint = "rdmSetHostAndPort", SetLastError = false,
            CharSet = CharSet.Ansi, ExactSpelling = false,
            CallingConvention = CallingConvention.StdCall)]
        private static extern void rdmSetHostAndPort(string ADefIP, int ADefPort);

        //设置日志输出文件和通道数目
        [DllImport(_fileDll, EntryPoint = "rdmInit", SetLastError = false,
            CharSet = CharSet.Ansi, ExactSpelling = false,
            CallingConvention = CallingConvention.StdCall)]
        private static extern int rdmInit(string szRoot, int MinDiskSpace, int MaxChannel);

        //卸载ECVLOG.DLL
        [DllImport(_fileDll, EntryPoint = "rdmUnInit", SetLastError = false,
            CharSet = CharSet.Ansi, ExactSpelling = false,
            CallingConvention = CallingConvention.StdCall)]
        private static extern void rdmUnInit();


        [DllImport(_fileDll, EntryPoint = "rdmClose", SetLastError = false,
            CharSet = CharSet.Ansi, ExactSpelling = false,
            CallingConvention = CallingConvention.StdCall)]
        private static extern void rdmClose();


        [DllImport(_fileDll, EntryPoint = "rdmCopyServerFile", SetLastError = false,
            CharSet = CharSet.Ansi, ExactSpelling = false,
            CallingConvention = CallingConvention.StdCall)]
        private static extern int rdmCopyServerFile(string szRecordId, StringBuilder szPath);


        public static string GetAudioFile(string ip, int port, string fileID, string userPath)
        {
            // 当 GetAudioFile 获取文件失败时，返回Empty

            string file = string.Empty;

            rdmSetHostAndPort(ip, port);
            // The host and port must be set before rdmInit. Only a return of 1 counts as success.
            // The literals are passed as szRoot, MinDiskSpace and MaxChannel, in the order of the
            // declaration.
            int ret = rdmInit("SYNWAYCTIRECORDER", 300, 64);

            if (ret != 1)
            {
                rdmUnInit();
                return file;
            }
            StringBuilder temp = new StringBuilder();
            // The StringBuilder carries the destination path into rdmCopyServerFile. For example,
            // fileID 42 gives userPath\42.wav, and that text is read back as the result.
            temp.Append(Path.Combine(userPath, fileID+".wav"));

            int res = rdmCopyServerFile(fileID, temp);
            // Only a return of 1 from the copy yields a path. Any other value leaves file empty.
            if (res == 1)
            {
                file = temp.ToString();
                rdmClose();
                rdmUnInit();
            }
            return file;
        }// end GetAudioFile()
    }
}
