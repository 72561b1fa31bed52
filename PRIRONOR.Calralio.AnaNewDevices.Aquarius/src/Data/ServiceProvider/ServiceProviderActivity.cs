/*
 * Builds a form of eight string fields for service provider data once a DSM session is available,
 * and hands them to the base multi-data activity. The first field is the service technician,
 * pre-filled with the DSM user's display name. The rest are contact information, five unlabelled
 * lines and an email address, each a ServiceProviderProperty limited to 40 characters.
 * Initialization fills the list and then marks the activity Ready; Execute runs the base work and
 * then signals completion.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceProvider
{
    public class ServiceProviderActivity : ModifyMultipleDataActivity
    {
        private readonly IDsmService _dsmService;

        /// <summary>
        /// Starts empty and is filled in OnInitializeAsync, so PropertiesToModify has no entries
        /// before initialization.
        /// </summary>
        private List<IDevicePropertiesList> _propertiesToModify = new List<IDevicePropertiesList>();
        public override string ActivityNameTextId => "Aquarius:SetServiceProviderDataTitle";

        public override IReadOnlyList<IDevicePropertiesBaseList> PropertiesToModify => this._propertiesToModify;


        public ServiceProviderActivity(IDsmService dsmService, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
            : base(core, deviceCommunication, recordService, armService)
        {
            // Fails at construction rather than later at initialization, which is where the
            // session is first requested.
            if (dsmService == null) throw new ArgumentNullException(nameof(dsmService));
            this._dsmService = dsmService;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            IDsmSession dsm = await this._dsmService.GetDsmSessionAsync();
            this._propertiesToModify.AddRange(new List<DevicePropertiesList>
            {
                new DevicePropertiesList( new List<SingleStringBaseDeviceProperty>
                {
                    new SingleStringDeviceProperty(new DeviceStringProperty("Aquarius:ServiceTechnician", dsm.User.DisplayName), ""),
                    new SingleStringDeviceProperty(new ServiceProviderProperty("Aquarius:ContactInformation", ""), ""),
                    new SingleStringDeviceProperty(new ServiceProviderProperty("", ""), ""),
                    new SingleStringDeviceProperty(new ServiceProviderProperty("", ""), ""),
                    new SingleStringDeviceProperty(new ServiceProviderProperty("", ""), ""),
                    new SingleStringDeviceProperty(new ServiceProviderProperty("", ""), ""),
                    new SingleStringDeviceProperty(new ServiceProviderProperty("", ""), ""),
                    new SingleStringDeviceProperty(new ServiceProviderProperty("Aquarius:EmailAddress", ""), ""),
                })
            });

            // Set only after the list is complete, so the activity exposes all eight fields
            // whenever it is Ready.
            this.State = ModifyMultipleDataState.Ready;
        }

        public override async Task Execute()
        {
            await base.Execute();
            // Raised only after the base work has finished; if base.Execute throws, completion is
            // not raised.
            RaiseCompleted();
        }
    }
}
