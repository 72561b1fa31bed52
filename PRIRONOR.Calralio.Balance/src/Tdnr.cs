using System.Linq;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Represents a balance TDNR.
    /// </summary>
    public class Tdnr
    {
        private readonly string _tdnr;

        /// <summary>
        /// Gets the parts of the TDNR.
        /// </summary>
        public int[] Parts { get; }

        /// <summary>
        /// Gets the cluster part of the TDNR
        /// </summary>
        public int Cluster => this.Parts[0];

        /// <summary>
        /// Gets the cell part of the TDNR
        /// </summary>
        public int Cell => this.Parts[1];

        /// <summary>
        /// Gets the quality code part of the TDNR
        /// </summary>
        public int QualityCode => this.Parts[2];

        /// <summary>
        /// Gets the assortment part of the TDNR
        /// </summary>
        public int Assortment => this.Parts[3];

        /// <summary>
        /// Gets the customer part of the TDNR
        /// </summary>
        public int Customer => this.Parts[4];

        /// <summary>
        /// Gets tru if valid new product tdnr
        /// </summary>
        public bool IsValidProductTdnr
        {
            get
            {
                // negative part check
                if (this.Parts.Any(p => p < 0))
                {
                    return false;
                }

                // all zero check: empty product
                if (this.Parts.All(p => p == 0))
                {
                    return false;
                }

                // all one check: individualization product not possible
                if (this.Parts.All(p => p == 1))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tdnr">TDNR string with five dot separated parts</param>
        public Tdnr(string tdnr)
        {
            if (string.IsNullOrEmpty(tdnr))
            {
                throw new System.ArgumentNullException(nameof(tdnr));
            }

            var stringParts = tdnr.Split('.');
            // Exactly five dot-separated parts are needed, since Cluster to Customer index Parts 0
            // to 4.
            if (stringParts.Length != 5)
            {
                throw new System.ArgumentException(nameof(tdnr));
            }

            var parts = new int[5];
            for (var i = 0; i < stringParts.Length; ++i)
            {
                // int.Parse throws on parts that are not numbers, so a bad string fails here and
                // no object is built.
                parts[i] = int.Parse(stringParts[i]);
            }

            this._tdnr = tdnr;
            this.Parts = parts;
        }

        /// <returns>The original TDNR string.</returns>
        public override string ToString()
        {
            return this._tdnr;
        }

        /// <param name="obj">The object to compare this instance with.</param>
        /// <returns>True if the specified object is equal to this instance.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as Tdnr;
            // Equality compares the raw string, so 1.2.3.4.5 and 01.2.3.4.5 differ even though
            // their Parts are the same.
            return other != null && this._tdnr.Equals(other._tdnr);
        }

        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return this._tdnr.GetHashCode();
        }

        /// <returns>True if both are equal.</returns>
        public static bool operator ==(Tdnr a, Tdnr b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            // Casting to object avoids calling this operator again, which would recurse forever.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            return a._tdnr == b._tdnr;
        }

        /// <returns>True if either is not equal.</returns>
        public static bool operator !=(Tdnr a, Tdnr b)
        {
            return !(a == b);
        }
    }
}
