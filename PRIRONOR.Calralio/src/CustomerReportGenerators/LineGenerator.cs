/*
 * Writes a report as an indented plain-text listing into a file, one line per shown node, and can
 * echo that file to the console. The file is opened when the generator is constructed and closed
 * at the end of generateReport, so each instance produces one report. displayReportInConsole reads
 * the file back afterwards.
 */
using System;
using System.IO;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;


namespace PRIRONOR.Calralio.CustomerReportGenerators
{
    public class LineGenerator : BaseGenerator
    {

        protected string m_FileName;
        /// <summary>
        /// Opened by the constructor and closed by insertReportEpilogue; writing after that throws
        /// ObjectDisposedException.
        /// </summary>
        protected StreamWriter m_StreamWriter;

        public LineGenerator(string Filename, ICustomerReport inReport)
            : base(inReport, StdSerializerProvider.getLineSerializer())
        {
            setupLineGenerator(Filename);
        }

        /// <summary>
        /// Lets subclasses such as the XML generator supply another default serializer while
        /// keeping the file handling.
        /// </summary>
        protected LineGenerator(string Filename, ICustomerReport inReport, IReportItemSerializer inSerializer)
            : base(inReport, inSerializer)
        {
            setupLineGenerator(Filename);
        }

        private void setupLineGenerator(string Filename)
        {
            m_FileName = Filename;
            // Creates or overwrites the file right away, before any report is generated.
            m_StreamWriter = new StreamWriter(Filename);
            // Everything is shown, including the report root, so the listing starts with the
            // report's own line.
            m_ShowReportItem = true;
            m_ShowMetaData = true;
            m_ShowFirstPage = true;
            m_ShowFirstPageItem = true;
            m_ShowHeaderOfFirstPage = true;
            m_ShowFooterOfFirstPage = true;
            m_ShowContent = true;
            m_ShowContentItem = true;
            m_ShowHeaderOfContent = true;
            m_ShowFooterOfContent = true;
            m_ShowLastPage = true;
            m_ShowLastItem = true;
            m_ShowHeaderOfLastPage = true;
            m_ShowFooterOfLastPage = true;
        }

        protected override void assignSerializers()
        {
            assignDefaultSerializers();
        }


        protected override void insertReportPrologue()
        {

        }

        protected override void insertReport()
        {
            // The root starts with an empty prefix; each nested level adds the line serializer's
            // tabulator.
            MCustomerReport.serialize("", "", ref m_StreamWriter);
        }

        protected override void insertReportEpilogue()
        {
            m_StreamWriter.Flush();
            // Closing here ends the writer's life, so a second generateReport on the same instance
            // fails.
            m_StreamWriter.Close();
        }

        /// <summary>
        /// Reads the file from disk, so it shows the report only after generateReport has closed
        /// the writer. On any error it prints the message and then waits for a key, even when
        /// waitForKeyPress is false.
        /// </summary>
        public void displayReportInConsole(bool waitForKeyPress)
        {
            System.Console.WriteLine("");
            System.Console.WriteLine("");
            System.Console.WriteLine("");
            try
            {
                string line;
                // Read the file and display it line by line.
                using (StreamReader file = new StreamReader(m_FileName))
                {
                    while ((line = file.ReadLine()) != null)
                    {
                        System.Console.WriteLine(line);
                    }
                }
                if (waitForKeyPress)
                {
                    System.Console.WriteLine("Press any key to close the console");
                    System.Console.ReadKey();
                    System.Console.Clear();
                }

            }
            catch (Exception e)
            {
                // Let the user know what went wrong.
                System.Console.WriteLine("Error: " + e.Message);
                System.Console.WriteLine("Press any key to close the console");
                System.Console.ReadKey();
            }
        }
    }
}
