/*
 * Holds one parsed type data element: its type and ID, the command lines that followed its header
 * in file order, and a note. Only code in the same assembly, such as the parser, fills it.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    public class TypeDataElement
    {
        private readonly IList<string> _commands;
        private string _comment;

        public TypeDataElementType Type { get; }

        public int Id { get; }

        public IEnumerable<string> Commands => _commands;

        public string Note => _comment;

        internal TypeDataElement(TypeDataElementType type, int id)
        {
            Type = type;
            Id = id;
            _commands = new List<string>();
            _comment = "";
        }

        internal void AddCommand(string command)
        {
            _commands.Add(command);
        }

        /// <summary>
        /// Replaces any earlier note, so the last NOTE line wins.
        /// </summary>
        internal void AddComment(string comment)
        {
            _comment = comment;
        }
    }
}
