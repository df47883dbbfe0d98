/*
 * Stand-in for LogicNP.CryptoLicensing (a commercial licence client and its licence service),
 * which no registry serves. It is a licence server that always refuses: nothing is stored or
 * loaded, no licence code validates, no evaluation is granted, no feature is present and no
 * serial is accepted. The program's own checks then take the path of a licence that is not valid.
 */
using System;

namespace LogicNP.CryptoLicensing
{
    [Flags]
    public enum LicenseStatus
    {
        Valid = 0,
        Evaluation = 1,
        UsageClientLimitReached = 2,
        ValidationHardwareMismatch = 4,
        SerialCodeInvalid = 8,
        SignatureInvalid = 16,
        UniqueUsageDaysExceeded = 32,
        UsageDaysExceeded = 64
    }

    public enum LicenseStorageMode
    {
        Machine,
        UseIsolatedStorageWithRoaming
    }

    public enum SerialValidationResult
    {
        Success,
        Failed,
        NotASerial
    }

    public enum LicenseFeatures
    {
        Feature_1 = 1,
        Feature_2,
        Feature_3,
        Feature_4,
        Feature_5,
        Feature_6,
        Feature_7
    }

    public sealed class CryptoLicense : IDisposable
    {
        public string ValidationKey { get; set; }

        public string LicenseServiceURL { get; set; }

        public string LicenseCode { get; set; }

        public LicenseStorageMode StorageMode { get; set; }

        /// <summary>No licence code validates here, so the status is never Valid or Evaluation.</summary>
        public LicenseStatus Status { get; private set; } = LicenseStatus.SignatureInvalid;

        public int RemainingUsageDays => 0;

        public int MaxActivations => 0;

        /// <summary>Nothing is stored, so nothing loads.</summary>
        public bool Load() => false;

        /// <summary>Keeps nothing: a licence that does not validate is not stored.</summary>
        public void Save()
        {
        }

        public bool IsEvaluationLicense() => false;

        public bool IsFeaturePresent(LicenseFeatures pFeature, bool pCheckValidity) => false;

        /// <summary>The service knows no serial: every serial is refused as not found.</summary>
        public SerialValidationResult GetLicenseFromSerial(string pSerial)
        {
            Status = LicenseStatus.SerialCodeInvalid;
            return SerialValidationResult.Failed;
        }

        public int GetCurrentActivationCount() => 0;

        /// <summary>The reason for each status flag the licence has; null for any other.</summary>
        public Exception GetStatusException(LicenseStatus pStatus)
        {
            if (pStatus == LicenseStatus.Valid || (Status & pStatus) != pStatus)
                return null;
            return new Exception("The licence was refused (" + pStatus + "): no licence service is available to validate it.");
        }

        public void Dispose()
        {
        }
    }
}
