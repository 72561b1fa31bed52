/*
 * Reads the whole type data text in one pass and builds balance models, type data sets and type
 * data elements from it. Parse walks the lines as a state machine: everything up to the exact line
 * // "DBEXTRACT" is skipped, then TDNR records are read until the line TXT. Text records follow
 * until the first line starting with an element type name, and then come element headers, NOTE
 * lines and command lines until // "V-FAMILY". At that terminator the texts are attached to their
 * sets, and a file without it throws. Parse clears all lists first, so an instance can be reused,
 * and the public properties wrap those same lists rather than copies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    internal class TypeDataParser
    {
        private enum Section
        {
            Header,
            TdnrRecord,
            TextRecord,
            TypeDataRecord
        }

        /// <summary>
        /// Tokens are runs of characters that are neither whitespace nor quotes, or whole double-
        /// or single-quoted strings with the quotes kept, so NOTE "a b" gives NOTE and "a b".
        /// Quoted values are later trimmed by dropping their first and last character.
        /// </summary>
        private readonly Regex _lineSplitter = new Regex("[^\\s\"']+|\"[^\"]*\"|'[^']*'");

        private readonly IList<BalanceModel> _allModels = new List<BalanceModel>();
        private readonly IList<TypeDataSet> _allTypeDataSets = new List<TypeDataSet>();
        private readonly IList<TypeDataElement> _allTypeDataElements = new List<TypeDataElement>();

        private readonly IDictionary<string, string> _commentsByTdnr = new Dictionary<string, string>();
        private readonly IDictionary<string, BalanceModel> _modelsByDesignation = new Dictionary<string, BalanceModel>();

        /// <summary>
        /// One-based number of the line being read, blank lines included; every
        /// TypeDataParsingException reports it.
        /// </summary>
        private int _currentLineNumber;
        private TypeDataElement _currentTypeDataElement;

        public IReadOnlyCollection<BalanceModel> BalanceModels =>
            new ReadOnlyCollection<BalanceModel>(_allModels);

        public IReadOnlyCollection<TypeDataElement> TypeDataElements =>
            new ReadOnlyCollection<TypeDataElement>(_allTypeDataElements);

        public IReadOnlyCollection<TypeDataSet> TypeDataSets => new ReadOnlyCollection<TypeDataSet>(_allTypeDataSets);

        public IReadOnlyDictionary<string, BalanceModel> ModelsByDesignation =>
            new ReadOnlyDictionary<string, BalanceModel>(_modelsByDesignation);

        public void Parse(string content)
        {
            var section = Section.Header;
            _currentTypeDataElement = null;
            _currentLineNumber = 0;

            _allModels.Clear();
            _allTypeDataSets.Clear();
            _allTypeDataElements.Clear();
            _commentsByTdnr.Clear();
            _modelsByDesignation.Clear();

            // \r\n is tried before \r and \n, so a Windows line break counts as one line and the
            // reported line numbers stay right.
            var lines = Regex.Split(content, "\r\n|\r|\n");

            foreach (var line in lines)
            {
                // Incremented before the blank-line check, so numbering matches the file even
                // across empty lines.
                _currentLineNumber++;

                if (line.Length < 1)
                {
                    continue;
                }

                switch (section)
                {
                    case Section.Header:
                        if ("// \"DBEXTRACT\"".Equals(line))
                        {
                            section = Section.TdnrRecord;
                        }

                        continue;
                    case Section.TdnrRecord:
                        if ("TXT".Equals(line))
                        {
                            section = Section.TextRecord;
                            continue;
                        }

                        ParseTdnrRecord(line);
                        continue;
                    case Section.TextRecord:
                        // The first line starting with any element type name both ends the text
                        // records and is parsed as the first element header.
                        if (Enum.GetNames(typeof(TypeDataElementType)).Any(e => line.StartsWith(e)))
                        {
                            section = Section.TypeDataRecord;
                            ParseTypeDataRecord(line);
                            continue;
                        }

                        ParseTextRecord(line);
                        continue;
                    case Section.TypeDataRecord:
                        break;
                    default:
                        continue;
                }

                // Checked before the terminator and NOTE, so any line starting with an element
                // type name opens a new element.
                if (Enum.GetNames(typeof(TypeDataElementType)).Any(e => line.StartsWith(e)))
                {
                    ParseTypeDataRecord(line);
                    continue;
                }

                // This terminator is the only normal exit; comments are attached here, once every
                // type data set exists.
                if ("// \"V-FAMILY\"".Equals(line))
                {
                    FixupComments();
                    return;
                }

                if (line.StartsWith("NOTE"))
                {
                    _currentTypeDataElement?.AddComment(ParseNoteRecord(line));
                    continue;
                }

                // Every other line is kept verbatim as a command of the current element, in file
                // order.
                _currentTypeDataElement?.AddCommand(line);
            }

            // Reached when the lines run out before // "V-FAMILY"; the reported number is then the
            // count of lines read.
            throw new TypeDataParsingException("The file ended unexpectedly.", _currentLineNumber);
        }

        /// <summary>
        /// Adds texts to TDNRs if present.
        /// </summary>
        private void FixupComments()
        {
            // A set with no matching text keeps its empty comment. Keys are looked up with
            // Tdnr.ToString(), so a text record has to use exactly that form.
            foreach (var typeDataSet in _allTypeDataSets)
            {
                _commentsByTdnr.TryGetValue(typeDataSet.Tdnr.ToString(), out var comment);
                if (comment != null)
                {
                    typeDataSet.AddComment(comment);
                }
            }
        }

        private void ParseTypeDataRecord(string line)
        {
            // The type name is the text before the first space and must match an element type name
            // exactly, case included.
            var typeString = line.Substring(0, line.IndexOf(' '));
            if (!Enum.IsDefined(typeof(TypeDataElementType), typeString))
            {
                throw new TypeDataParsingException("Type data record has invalid type.", _currentLineNumber);
            }

            // The rest of the line is the ID, and surrounding whitespace is allowed, so "<type>
            // 42" gives ID 42.
            var id = int.TryParse(line.Substring(typeString.Length), out var tmp)
                ? tmp
                : throw new TypeDataParsingException("ID is invalid.", _currentLineNumber);

            _currentTypeDataElement =
                new TypeDataElement((TypeDataElementType) Enum.Parse(typeof(TypeDataElementType), typeString), id);
            _allTypeDataElements.Add(_currentTypeDataElement);
        }

        private void ParseTdnrRecord(string line)
        {
            // Expects 13 tokens: the key name, a quoted TDNR, a quoted model designation, the part
            // number and the PAD ID, followed by day, month and year of the start of validity,
            // then of replacement.
            var split = _lineSplitter.Matches(line).Cast<Match>().Select(m => m.Value).ToList();
            if (split.Count != 13)
            {
                throw new TypeDataParsingException("TDNR record is invalid.", _currentLineNumber);
            }

            if (!Enum.IsDefined(typeof(TypeDataSetKey), split[0]))
            {
                throw new TypeDataParsingException("TDNR record has invalid type.", _currentLineNumber);
            }

            var key = (TypeDataSetKey) Enum.Parse(typeof(TypeDataSetKey), split[0]);

            // The quoted TDNR must contain exactly four dots; "1.2.3.4.5" splits into five parts
            // and is stored as 1.2.3.4.5 once the quotes are dropped.
            var tdnrSplit = split[1].Split(new[] {'.'});

            if (tdnrSplit.Length != 5)
            {
                throw new TypeDataParsingException("TDNR is invalid.", _currentLineNumber);
            }

            var tdnrStr = split[1].Substring(1, split[1].Length - 2);

            if (split[2].Length < 3)
            {
                throw new TypeDataParsingException("Model designation is invalid.", _currentLineNumber);
            }

            var modelDesignation = split[2].Substring(1, split[2].Length - 2);

            if (split[3].Length < 1)
            {
                throw new TypeDataParsingException("Part number is invalid.", _currentLineNumber);
            }

            var partNumber = split[3];

            DateTime validFrom;
            DateTime? replacedOn = null;

            try
            {
                // Dates are built as year, month, day from tokens 7, 6 and 5; a non-numeric token
                // or an impossible date is reported as an invalid date.
                validFrom = new DateTime(int.Parse(split[7]), int.Parse(split[6]), int.Parse(split[5]));
                // A replacement year of 9999 leaves ReplacedOn null, so the set counts as not
                // replaced.
                if (int.Parse(split[10]) != 9999)
                {
                    replacedOn = new DateTime(int.Parse(split[10]), int.Parse(split[9]), int.Parse(split[8]));
                }
            }
            catch (Exception)
            {
                throw new TypeDataParsingException("Date is invalid.", _currentLineNumber);
            }

            if (!int.TryParse(split[4], out var padId))
            {
                throw new TypeDataParsingException("PAD ID is invalid.", _currentLineNumber);
            }

            // Models are shared by designation: the first record creates the model with its part
            // number, and later records only add their sets to it.
            _modelsByDesignation.TryGetValue(modelDesignation, out var model);
            if (model == null)
            {
                model = new BalanceModel(modelDesignation, partNumber);
                _allModels.Add(model);
                _modelsByDesignation.Add(modelDesignation, model);
            }

            var toAdd = new TypeDataSet(key, new Tdnr(tdnrStr), padId, model, validFrom, replacedOn);
            _allTypeDataSets.Add(toAdd);
            model.AddTypeDataSet(toAdd);
        }

        private void ParseTextRecord(string line)
        {
            var split = _lineSplitter.Matches(line).Cast<Match>().Select(m => m.Value).ToList();

            if (split.Count != 2)
            {
                throw new TypeDataParsingException("Text record is invalid.", _currentLineNumber);
            }

            if (split[0].Length < 3)
            {
                throw new TypeDataParsingException("TDNR is invalid.", _currentLineNumber);
            }

            var tdnrStr = split[0].Substring(1, split[0].Length - 2);

            if (split[1].Length < 3)
            {
                throw new TypeDataParsingException("Comment is invalid.", _currentLineNumber);
            }

            var comment = split[1].Substring(1, split[1].Length - 2);

            // Dictionary.Add throws ArgumentException if a second text record names the same TDNR.
            _commentsByTdnr.Add(tdnrStr, comment);
        }

        /// <summary>
        /// Parses a line to NOTE record.
        /// The format is NOTE "content".
        /// </summary>
        /// <param name="line">Content of a NOTE record.</param>
        /// <returns>The note content.</returns>
        private string ParseNoteRecord(string line)
        {
            var split = _lineSplitter.Matches(line).Cast<Match>().Select(m => m.Value).ToList();

            // Exactly two tokens are required; a token of just two quotes passes and yields an
            // empty note.
            if (split.Count != 2 || split[1].Length < 2)
            {
                throw new TypeDataParsingException("Note record is invalid.", _currentLineNumber);
            }

            // "content" --> content 
            return split[1].Substring(1, split[1].Length - 2);
        }
    }
}
