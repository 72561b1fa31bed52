/*
 * Report item that keeps a signature string in its own SignatureValue property rather than in the
 * base value.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
  [Serializable]
  public class Signature : CustomerReportItem, ICustomerReportSignature
  {
    public string SignatureValue { get; }
    #region Constructors

    public Signature() : base()
    { }

    public Signature(string InItemId) : base(InItemId)
    { }

    public Signature(string InItemId, string inTitle) : base(InItemId, inTitle)
    { }

    /// <summary>
    /// Only id and title go to the base, so getValue returns "". With the other constructors,
    /// SignatureValue is null.
    /// </summary>
    public Signature(string InItemId, string inTitle, string inValue) : base(InItemId, inTitle)
    {
      SignatureValue = inValue;
    }

    #endregion
  }
}
