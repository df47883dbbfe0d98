/*
 * Stand-in for DatevAccountingClientApp.API, the generated clients of an online accounting
 * service behind sign-in, which no registry serves. The service itself is not rebuilt; these are
 * the data classes the upload window reads (client and its services, document types, the job of
 * an imported EXTF file with its result and validation details), named as the service's JSON
 * fields, so they can be read with Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DatevAccountingClientApp.API.Accounting
{
    public class Client
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int? Consultant_number { get; set; }
        public int? Client_number { get; set; }
        public ICollection<Service> Services { get; set; }
    }

    public class Service
    {
        public string Name { get; set; }
        public ICollection<string> Scopes { get; set; }
    }
}

namespace DatevAccountingClientApp.API.AccountingDocuments
{
    public class DocumentType
    {
        public string Name { get; set; }
        public string Category { get; set; }
    }
}

namespace DatevAccountingClientApp.API.AccountingBuchungsstapel
{
    /// <summary>The job of a booking batch; the program only imports this namespace and reads the EXTF file job (AccountingExtfFiles.Job).</summary>
    public class Job
    {
    }
}

namespace DatevAccountingClientApp.API.AccountingExtfFiles
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum JobResult
    {
        Succeeded,
        Pending,
        Failed
    }

    public class Job
    {
        public string Id { get; set; }
        public string Filename { get; set; }
        public DateTimeOffset? Fiscal_year_begin { get; set; }
        public DateTimeOffset? Date_from { get; set; }
        public DateTimeOffset? Date_to { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public string Client_application_display_name { get; set; }
        public string Client_application_vendor { get; set; }
        public string Client_application_version { get; set; }
        public int? Data_category_id { get; set; }
        public string Label { get; set; }
        public int? Number_of_accounting_records { get; set; }
        public string Reference_id { get; set; }
        public JobResult Result { get; set; }
        public ValidationDetails Validation_details { get; set; }

        [JsonExtensionData]
        public IDictionary<string, object> AdditionalProperties { get; set; } = new Dictionary<string, object>();
    }

    public class ValidationDetails
    {
        public string Type { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        public ICollection<object> Affected_elements { get; set; }

        [JsonExtensionData]
        public IDictionary<string, object> AdditionalProperties { get; set; } = new Dictionary<string, object>();
    }
}
