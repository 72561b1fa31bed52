namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Available languages
    /// </summary>
    public class Language
    {
        /// <summary>
        /// Gets the Id.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        public string Name { get; }
        
        /// <summary>
        /// Constructor for language class.
        /// </summary>
        /// <param name="id">Id of the language</param>
        /// <param name="name">Name of the language</param>
        public Language(int id, string name)
        {
            // Equality and hashing use only Id, so two languages with the same Id are equal even
            // when their names differ.
            this.Id = id;

            // test if string is broken????
            switch (name)
            {
                // The spelling without an accent is mapped to the accented form, so both inputs
                // show the same name.
                case "Français":
                case "Francais":
                    this.Name = "Français";
                    break;
                case "Español":
                case "Espanol":
                    this.Name = "Español";
                    break;
                // This case only maps the name onto itself; a form without the accent falls
                // through to default unchanged.
                case "Português":
                    this.Name = "Português";
                    break;
                default:
                    this.Name = name;
                    break;
            }
        }

        /// <summary>
        /// Equals operator for language class.
        /// Matching by ID
        /// </summary>
        /// <param name="other">Object</param>
        public override bool Equals(object other)
        {
            var otherAsLanguage = other as Language;

            if (otherAsLanguage == null)
            {
                return false;
            }

            return otherAsLanguage.Id == this.Id;
        }

        /// <summary>
        /// Hashcode for language class.
        /// Overrides hashcode
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        /// <summary>
        /// Overrides tostring method
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
