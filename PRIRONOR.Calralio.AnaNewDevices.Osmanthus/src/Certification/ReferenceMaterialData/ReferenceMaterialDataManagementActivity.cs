/*
 * Manages one reference material file, which holds one description record and one of three
 * measurement data sets, with the selected ReferenceMaterialType deciding which set is used.
 * InitializeData either fills defaults for a new file from the current type or loads a pdk
 * database from a path. When loading, it takes the type from the runtime class of the database's
 * first resource before copying that record's values into the matching set. GenerateXml hands the
 * description and the active set to the injected generator along with the session user's display
 * name. GetFileName builds the output name from description fields, the type and, for photometric
 * accuracy, the chosen method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.DSM;


namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    public class ReferenceMaterialDataManagementActivity : DataManagementBaseActivity
    {
        private readonly DescriptionData _descriptionData;
        private readonly IDsmSession _dsmSession;
        private readonly WavelengthAccuracyData _wavelengthAccuracyData;
        private readonly PhotometricAccuracyData _photometricAccuracyData;
        private readonly StrayLightData _strayLightData;
        private readonly ReferenceMaterialXmlGenerator _xmlGenerator;
        /// <summary>
        /// Selects which of the three data sets is active; it holds the enum's default value until
        /// first set, and ResetInternal puts it back to WavelengthAccuracy.
        /// </summary>
        private ReferenceMaterialType _referenceMaterialType;
        /// <summary>
        /// False until the first CreateNew or Edit completes; it is passed to each
        /// InitializeWithDefaultValues call so the data objects can tell the first initialization
        /// from later ones.
        /// </summary>
        private bool _isInitialized;



        #region Public Properties

        public override string Name
        {
            get { return OsmanthusText.ReferenceMaterialFilesTitle; }
        }

        public override string[] FileSignatures
        {
            get { return OsmanthusConstants.ReferenceMaterialFileSignatures; }
        }

        public ReferenceMaterialType ReferenceMaterialType
        {
            get { return _referenceMaterialType; }
            set
            {
                // Notification is raised only on a real change, so assigning the current value
                // notifies nobody; the view model listens for this property name.
                if (value != _referenceMaterialType)
                {
                    _referenceMaterialType = value;
                    RaisePropertyChanged("ReferenceMaterialType");
                }
            }
        }

        public DescriptionData DescriptionData
        {
            get { return _descriptionData; }
        }

        public WavelengthAccuracyData WavelengthAccuracyData
        {
            get { return _wavelengthAccuracyData; }
        }

        public PhotometricAccuracyData PhotometricAccuracyData
        {
            get { return _photometricAccuracyData; }
        }

        public StrayLightData StrayLightData
        {
            get { return _strayLightData; }
        }

        #endregion

        #region Constructors

        public ReferenceMaterialDataManagementActivity(DescriptionData descriptionData,
                                                         WavelengthAccuracyData wavelengthAccuracyData,
                                                         PhotometricAccuracyData photometricAccuracyData,
                                                       StrayLightData strayLightData,
                                                       IDsmSession dsmSession,
                                                       ReferenceMaterialXmlGenerator xmlGenerator)
        {
            // The session is required because GenerateXml reads the current user's display name
            // from it.
            if (dsmSession == null)
                throw new ArgumentNullException("dsmSession");

            _dsmSession = dsmSession;
            _descriptionData = descriptionData;
            _wavelengthAccuracyData = wavelengthAccuracyData;
            _photometricAccuracyData = photometricAccuracyData;
            _strayLightData = strayLightData;
            _xmlGenerator = xmlGenerator;
        }

        #endregion

        #region Methods

        protected override void Initialize()
        {
            DescriptionData.Initialize();
        }

        protected override void InitializeData(TestEquipmentManagmentDataFunction function, string fullPath = "")
        {
            switch (function)
            {
                case TestEquipmentManagmentDataFunction.CreateNew:
                    // The description is reset first; only the set matching the current
                    // ReferenceMaterialType then gets defaults, and the other two keep whatever
                    // values they held.
                    DescriptionData.InitializeWithDefaultValues(_isInitialized);
                    switch (ReferenceMaterialType)
                    {
                        case ReferenceMaterialType.WavelengthAccuracy:
                            WavelengthAccuracyData.InitializeWithDefaultValues(_isInitialized);
                            break;
                        case ReferenceMaterialType.PhotometricAccuracy:
                            PhotometricAccuracyData.InitializeWithDefaultValues(_isInitialized);
                            break;
                        case ReferenceMaterialType.StrayLight:
                            StrayLightData.InitializeWithDefaultValues(_isInitialized);
                            break;
                    }
                    // The description's filter type follows whichever type was selected before
                    // CreateNew was chosen.
                    DescriptionData.UpdateFilterType(ReferenceMaterialType);
                    _isInitialized = true;
                    break;
                case TestEquipmentManagmentDataFunction.Edit:
                    // Only the first entry of resources is read, and it is cast to GenericRecord
                    // before any type test, so a first resource of another class throws here.
                    pdkdb database = PdkDbUtility.LoadPdkDb(fullPath);
                    GenericRecord record = (GenericRecord)(((object[])database.resources)[0]);
                    // The tests compare exact runtime types, so subclasses match no branch; if
                    // nothing matches, the type and data are left as they were, yet _isInitialized
                    // is still set below.
                    if (((object[])database.resources)[0].GetType() == typeof(ServiceTool_WavelengthAccuracyFilterRecord))
                    {
                        // Setting the property raises PropertyChanged before UpdateFilterType
                        // runs, so listeners see the new type first.
                        ReferenceMaterialType = ReferenceMaterialType.WavelengthAccuracy;
                        DescriptionData.UpdateFilterType(ReferenceMaterialType);
                        ServiceTool_WavelengthAccuracyFilterRecord filter = (ServiceTool_WavelengthAccuracyFilterRecord)record;
                        DescriptionData.InitializeWithNewValues(filter.description_record);
                        WavelengthAccuracyData.InitializeWithNewValues(filter.reference_values.ToArray());
                    }
                    else if (((object[])database.resources)[0].GetType() == typeof(ServiceTool_PhotometricAccuracyFilterRecord))
                    {
                        ReferenceMaterialType = ReferenceMaterialType.PhotometricAccuracy;
                        DescriptionData.UpdateFilterType(ReferenceMaterialType);
                        ServiceTool_PhotometricAccuracyFilterRecord filter = (ServiceTool_PhotometricAccuracyFilterRecord)record;
                        DescriptionData.InitializeWithNewValues(filter.description_record);
                        PhotometricAccuracyData.InitializeWithNewValues(filter.reference_values.ToArray());
                        // Only the photometric branch also restores the method, which GetFileName
                        // later reads back through the first selectable property.
                        PhotometricAccuracyData.UpdatePhotometricAccuracyMethod(filter.description_record.photometric_accuracy_method);
                    }
                    else if (((object[])database.resources)[0].GetType() == typeof(ServiceTool_StrayLightFilterRecord))
                    {
                        ReferenceMaterialType = ReferenceMaterialType.StrayLight;
                        DescriptionData.UpdateFilterType(ReferenceMaterialType);
                        ServiceTool_StrayLightFilterRecord filter = (ServiceTool_StrayLightFilterRecord)record;
                        DescriptionData.InitializeWithNewValues(filter.description_record);
                        StrayLightData.InitializeWithNewValues(filter.reference_values.ToArray());
                    }
                    _isInitialized = true;
                    break;
            }
        }

        protected override void GenerateXml()
        {
            // The generator receives the description first, then the active set, plus the type,
            // the user's display name, the new file name and the output folder.
            _xmlGenerator.GenerateXml(GetDataToProcess(), ReferenceMaterialType, _dsmSession.User.DisplayName, NewFileName, OutputPath);
        }

        /// <summary>
        /// The description always comes first, followed by at most one data set; a type outside the
        /// three cases yields a list holding only the description.
        /// </summary>
        private IEnumerable<object> GetDataToProcess()
        {
            List<object> dataList = new List<object>();
            dataList.Add(DescriptionData);

            switch (ReferenceMaterialType)
            {
                case ReferenceMaterialType.WavelengthAccuracy:
                    dataList.Add(WavelengthAccuracyData);
                    break;
                case ReferenceMaterialType.PhotometricAccuracy:
                    dataList.Add(PhotometricAccuracyData);
                    break;
                case ReferenceMaterialType.StrayLight:
                    dataList.Add(StrayLightData);
                    break;
            }
            return dataList;
        }

        /// <summary>
        /// The name is serial number + type signature + article id + "_" + the last service date as
        /// yyyy_MM_dd + ".xml". Both dictionary lookups use the indexer, so a type missing from
        /// either table throws.
        /// </summary>
        protected override string GetFileName()
        {
            StringBuilder fileName = new StringBuilder();
            fileName.Append(GetCertificateStringValueByName(OsmanthusText.FilterSerialNumber));
            EFilterType filterType = OsmanthusConstants.FilterTypeFromReferenceMaterialType[ReferenceMaterialType];
            fileName.Append(OsmanthusConstants.ReferenceMaterialFileNameSignature[filterType]);
            fileName.Append(string.Format("{0}_", GetArticleIdString()));
            fileName.Append(GetCertificateDateString());
            fileName.Append(".xml");

            string name = fileName.ToString();
            // For photometric accuracy, every "*" in the assembled name becomes 1A, 2A or Alt; any
            // other method value leaves the string empty, which simply removes the asterisk.
            if (ReferenceMaterialType == ReferenceMaterialType.PhotometricAccuracy)
            {
                string photAccuracyMethodString = string.Empty;
                switch ((EPhotometricAccuracyMethod)_photometricAccuracyData.PhotometricAccuracySelectableProperties[0].NewSelectedValue)
                {
                    case EPhotometricAccuracyMethod.ePhotometricAccuracyMethod_1A:
                        photAccuracyMethodString = "1A";
                        break;
                    case EPhotometricAccuracyMethod.ePhotometricAccuracyMethod_2A:
                        photAccuracyMethodString = "2A";
                        break;
                    case EPhotometricAccuracyMethod.ePhotometricAccuracyMethod_Alt:
                        photAccuracyMethodString = "Alt";
                        break;
                }
                name = name.Replace("*", photAccuracyMethodString);
            }
            return name;
        }

        /// <summary>
        /// First throws when no entry matches; the catch turns that, and any other exception, into
        /// an empty string, so a missing field shortens the name instead of failing it.
        /// </summary>
        private string GetCertificateStringValueByName(string propertyName)
        {
            try
            {
                return DescriptionData.StringInfo.First(x => x.PropertyName == propertyName).NewValue;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// If several entries share the article id name, the first one wins; a missing one yields
        /// an empty string.
        /// </summary>
        private string GetArticleIdString()
        {
            try
            {
                return DescriptionData.StringInfo.First(x => x.PropertyName == OsmanthusText.ArticleId).NewValue;
            }
            catch
            {
                return string.Empty;
            }
        }

        private string GetCertificateDateString()
        {
            try
            {
                // A null LastServiceDate yields null, which StringBuilder.Append adds as nothing,
                // so the name then lacks its date part.
                return DescriptionData.CertificateDates.LastServiceDate?.ToString("yyyy_MM_dd");
            }
            catch
            {
                return string.Empty;
            }
        }

        protected override void ResetInternal()
        {
            // Only the type is reset; the data sets and _isInitialized keep their state.
            ReferenceMaterialType = ReferenceMaterialType.WavelengthAccuracy;
        }

        #endregion
    }
}
