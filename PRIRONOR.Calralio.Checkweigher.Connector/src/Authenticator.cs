namespace PRIRONOR.Calralio.Checkweigher
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Class that provides methods for creation of response codes for the LOGIN command.
    /// </summary>
    public static class Authenticator
    {
        /// <summary>
        /// Secret.
        /// </summary>
        private const string CWP = "<SECRET_PLACEHOLDER>";

        /// <summary>
        /// Length of the request and response codes, on characters.
        /// </summary>
        private const int CodeLength = 8;

        /// <summary>
        /// Creates the random request code.
        /// </summary>
        /// <returns>Random request code.</returns>
        public static string CreateRandomRequestCode()
        {
            var guid = Guid.NewGuid();
            var result = new StringBuilder();
            using (MD5 md5 = MD5.Create())
            {
                foreach (var b in md5.ComputeHash(guid.ToByteArray()))
                {
                    result.Append(b.ToString("X2"));
                }
            }

            return result.ToString(0, CodeLength);
        }

        /// <summary>
        /// Creates the response code for <c>LOGIN</c> command.
        /// </summary>
        /// <remarks>
        /// The response code is computed by:
        ///    responseCode = md5(serialNumber + requestCode + CWP + accessLevel).
        /// </remarks>
        /// <param name="requestCode">The request code.</param>
        /// <param name="serialNumber">The serial number of the connected device.</param>
        /// <param name="accessLevel">The client access level.</param>
        /// <returns>The requested response code.</returns>
        /// <exception cref="ArgumentException">
        /// Request code must consist of 8 characters, i.e the request code was different .
        /// </exception>
        public static string CreateResponseCode(string requestCode, string serialNumber, AccessLevel accessLevel)
        {
            if (requestCode.Length < CodeLength)
            {
                throw new ArgumentException(string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionMinCharacters, CodeLength));
            }
            else if (requestCode.Length > CodeLength)
            {
                throw new ArgumentException(string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionMaxCharacters, CodeLength));
            }

            string accessLevelStr;
            switch (accessLevel)
            {
                case AccessLevel.Service1:
                    accessLevelStr = "@" + AccessLevel.Service1;
                    break;
                case AccessLevel.Service2:
                    accessLevelStr = "@" + AccessLevel.Service2;
                    break;
                case AccessLevel.Service3:
                    accessLevelStr = "@" + AccessLevel.Service3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(accessLevel), accessLevel, null);
            }

            var collection = new List<byte>();
            new[] { serialNumber, requestCode, CWP, accessLevelStr }.ToList()
                .ForEach(a => collection.AddRange(Encoding.UTF8.GetBytes(a)));

            var result = new StringBuilder();
            using (MD5 md5 = MD5.Create())
            {
                foreach (var b in md5.ComputeHash(collection.ToArray()))
                {
                    result.Append(b.ToString("X2"));
                }
            }

            return result.ToString(0, CodeLength);
        }
    }
}
