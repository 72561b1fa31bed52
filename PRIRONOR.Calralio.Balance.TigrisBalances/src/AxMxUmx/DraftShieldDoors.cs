/*
 * Reports double-front opening only once an opening-width read has been started: a private flag is
 * set before the base read, cleared if that call throws, and read by the OpeningWidthOptions
 * getter.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx
{
    public class DraftShieldDoors : TigrisBalances.DraftShieldDoors
    {
        /// <summary>
        /// Starts false, so NoDoubleFront is reported until GetOpeningWidthPercent has been called.
        /// </summary>
        private bool HasOpeningWidthOptions = false;

        public DraftShieldDoors(ISicsClient sicsClient) : base(sicsClient)
        {
        }

        public override OpeningWidthOptions OpeningWidthOptions
        {
            get => HasOpeningWidthOptions
                ? OpeningWidthOptions.DoubleFront
                : OpeningWidthOptions.NoDoubleFront;
        }

        public override Task<int> GetOpeningWidthPercent(CancellationToken cancellationToken)
        {
            try
            {
                HasOpeningWidthOptions = true;
                return base.GetOpeningWidthPercent(cancellationToken);
            }
            catch (Exception)
            {
                HasOpeningWidthOptions = false;
                throw;
            }
        }
    }
}
