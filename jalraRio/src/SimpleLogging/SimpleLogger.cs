using System;
using System.IO;
using System.Reflection;

namespace SimpleLogging
{
    class SimpleLogger
    {
        private TextWriter logFileWriter { get; set; }

        /// <summary>
        /// gets or sets the path of the log file
        /// </summary>
        public string filePath { get; set; }
        /// <summary>
        /// gets or sets the name of the log file
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// constructor, will create and open the log file under the directory of this assembly + '\log'
        /// for debugging purposes
        /// </summary>
        /// <param name="fileName"> name of the log file</param>
        public SimpleLogger(string fileName, bool includeTimestampAndFileType=true)
        {
            // Directory of the executing assembly, so logs land beside the binary whatever the
            // working directory.
            filePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            filePath += "\\log";
            createDirectory(filePath);
            filePath = filePath + "\\" + fileName;

            // Minute-resolution suffix: two loggers with the same name created within one minute
            // get the same path, and the StreamWriter overwrites it.
            if (includeTimestampAndFileType)
                filePath = filePath + "_" + DateTime.Now.ToString("yyyyMMdd_HHmm")+ ".csv";

            // Open failure is only printed; logFileWriter stays null and every later logData call
            // prints the exception instead of writing.
            try
            {
                logFileWriter = new StreamWriter(filePath);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + ", could not open or create log file!");
            }
        }

        /// <summary>
        /// constructor, will create and open the log file in the directory you specify
        /// for debugging purposes
        /// </summary>
        /// <param name="fileName"> name of the log file</param>
        /// <param name="filePath"> directory of the log file, created if it does not exist</param>
        public SimpleLogger(string filePath, string fileName, bool includeTimestampAndFileType = true)
        {
            this.filePath = filePath;
            createDirectory(this.filePath);
            // Path is joined with a backslash, so the given directory should not end with one.
            this.filePath = this.filePath + "\\" + fileName;

            if (includeTimestampAndFileType)
                this.filePath = this.filePath + "_" + DateTime.Now.ToString("yyyyMMdd_HHmm") + ".csv";

            try
            {
                logFileWriter = new StreamWriter(this.filePath);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + ", could not open or create log file!");
            }
        }

        /// <summary>
        /// writes configured text into the log file
        /// </summary>
        /// <param name="text"> the text to write</param>
        public void logData(string text, bool includeTimestamp = true)
        {
            try
            {
                if(includeTimestamp)
                    text = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss")+";" + text;

                logFileWriter.WriteLine(text);
                // Flush on every line so entries survive a crash or kill, at the cost of one disk
                // write per call.
                logFileWriter.Flush();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// closes the log file
        /// </summary>
        public void closeFile()
        {
            // Null when the constructor could not open the file.
            if (logFileWriter != null)
            {
                try
                {
                    logFileWriter.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        private void createDirectory(string dirPath)
        {
            if (!Directory.Exists(dirPath))
                Directory.CreateDirectory(dirPath);
        }
    }

}
