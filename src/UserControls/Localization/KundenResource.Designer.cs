namespace SelteFen.UserControls.Localization {
    using System;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse, um lokalisierte Zeichenfolgen usw. zu suchen.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // --Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class KundenResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal KundenResource() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.UserControls.Localization.KundenResource", typeof(KundenResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungssuchvorgänge, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AdditionalPostOfficeBox ähnelt.
        /// </summary>
        public static string AdditionalPostOfficeBox {
            get {
                return ResourceManager.GetString("AdditionalPostOfficeBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anschrift ähnelt.
        /// </summary>
        public static string Anschrift {
            get {
                return ResourceManager.GetString("Anschrift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AnschriftBT76 ähnelt.
        /// </summary>
        public static string AnschriftBT76 {
            get {
                return ResourceManager.GetString("AnschriftBT76", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AssignProduct ähnelt.
        /// </summary>
        public static string AssignProduct {
            get {
                return ResourceManager.GetString("AssignProduct", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bic ähnelt.
        /// </summary>
        public static string Bic {
            get {
                return ResourceManager.GetString("Bic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die CannotOpenTemplate ähnelt.
        /// </summary>
        public static string CannotOpenTemplate {
            get {
                return ResourceManager.GetString("CannotOpenTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Check ähnelt.
        /// </summary>
        public static string Check {
            get {
                return ResourceManager.GetString("Check", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ClearProduktSearch ähnelt.
        /// </summary>
        public static string ClearProduktSearch {
            get {
                return ResourceManager.GetString("ClearProduktSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Comment ähnelt.
        /// </summary>
        public static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Company ähnelt.
        /// </summary>
        public static string Company {
            get {
                return ResourceManager.GetString("Company", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Country ähnelt.
        /// </summary>
        public static string Country {
            get {
                return ResourceManager.GetString("Country", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die CustomerReference ähnelt.
        /// </summary>
        public static string CustomerReference {
            get {
                return ResourceManager.GetString("CustomerReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DeliveryCountry ähnelt.
        /// </summary>
        public static string DeliveryCountry {
            get {
                return ResourceManager.GetString("DeliveryCountry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DeliveryPlace ähnelt.
        /// </summary>
        public static string DeliveryPlace {
            get {
                return ResourceManager.GetString("DeliveryPlace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DeliveryPostcode ähnelt.
        /// </summary>
        public static string DeliveryPostcode {
            get {
                return ResourceManager.GetString("DeliveryPostcode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DeliveryPostOfficeBox ähnelt.
        /// </summary>
        public static string DeliveryPostOfficeBox {
            get {
                return ResourceManager.GetString("DeliveryPostOfficeBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DeliveryStreet ähnelt.
        /// </summary>
        public static string DeliveryStreet {
            get {
                return ResourceManager.GetString("DeliveryStreet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Department ähnelt.
        /// </summary>
        public static string Department {
            get {
                return ResourceManager.GetString("Department", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DiscountPercent ähnelt.
        /// </summary>
        public static string DiscountPercent {
            get {
                return ResourceManager.GetString("DiscountPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die EditKunde ähnelt.
        /// </summary>
        public static string EditKunde {
            get {
                return ResourceManager.GetString("EditKunde", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ElektronischeAdresseEMailBT49 ähnelt.
        /// </summary>
        public static string ElektronischeAdresseEMailBT49 {
            get {
                return ResourceManager.GetString("ElektronischeAdresseEMailBT49", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ElektronischeAdresseSchemaBT49 ähnelt.
        /// </summary>
        public static string ElektronischeAdresseSchemaBT49 {
            get {
                return ResourceManager.GetString("ElektronischeAdresseSchemaBT49", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Email ähnelt.
        /// </summary>
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Email2 ähnelt.
        /// </summary>
        public static string Email2 {
            get {
                return ResourceManager.GetString("Email2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorOpenTheTemplate ähnelt.
        /// </summary>
        public static string ErrorOpenTheTemplate {
            get {
                return ResourceManager.GetString("ErrorOpenTheTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fax ähnelt.
        /// </summary>
        public static string Fax {
            get {
                return ResourceManager.GetString("Fax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FirmaBT44 ähnelt.
        /// </summary>
        public static string FirmaBT44 {
            get {
                return ResourceManager.GetString("FirmaBT44", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FirstName ähnelt.
        /// </summary>
        public static string FirstName {
            get {
                return ResourceManager.GetString("FirstName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GDPR ähnelt.
        /// </summary>
        public static string GDPR {
            get {
                return ResourceManager.GetString("GDPR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GlobalIDBT460 ähnelt.
        /// </summary>
        public static string GlobalIDBT460 {
            get {
                return ResourceManager.GetString("GlobalIDBT460", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GlobalIDSchemaBT461 ähnelt.
        /// </summary>
        public static string GlobalIDSchemaBT461 {
            get {
                return ResourceManager.GetString("GlobalIDSchemaBT461", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Group ähnelt.
        /// </summary>
        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Heimatadresse ähnelt.
        /// </summary>
        public static string Heimatadresse {
            get {
                return ResourceManager.GetString("Heimatadresse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Iban ähnelt.
        /// </summary>
        public static string Iban {
            get {
                return ResourceManager.GetString("Iban", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IDBT46 ähnelt.
        /// </summary>
        public static string IDBT46 {
            get {
                return ResourceManager.GetString("IDBT46", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ImportNewsletter ähnelt.
        /// </summary>
        public static string ImportNewsletter {
            get {
                return ResourceManager.GetString("ImportNewsletter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IsSupplier ähnelt.
        /// </summary>
        public static string IsSupplier {
            get {
                return ResourceManager.GetString("IsSupplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KontaktEMailBT58 ähnelt.
        /// </summary>
        public static string KontaktEMailBT58 {
            get {
                return ResourceManager.GetString("KontaktEMailBT58", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeLöschen ähnelt.
        /// </summary>
        public static string KundeLöschen {
            get {
                return ResourceManager.GetString("KundeLöschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LandBT55 ähnelt.
        /// </summary>
        public static string LandBT55 {
            get {
                return ResourceManager.GetString("LandBT55", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LandBT80 ähnelt.
        /// </summary>
        public static string LandBT80 {
            get {
                return ResourceManager.GetString("LandBT80", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LastName ähnelt.
        /// </summary>
        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Lieferadresse ähnelt.
        /// </summary>
        public static string Lieferadresse {
            get {
                return ResourceManager.GetString("Lieferadresse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefGlobalIDBT710 ähnelt.
        /// </summary>
        public static string LiefGlobalIDBT710 {
            get {
                return ResourceManager.GetString("LiefGlobalIDBT710", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefGlobalIDSchemaBT711 ähnelt.
        /// </summary>
        public static string LiefGlobalIDSchemaBT711 {
            get {
                return ResourceManager.GetString("LiefGlobalIDSchemaBT711", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefIDBT71 ähnelt.
        /// </summary>
        public static string LiefIDBT71 {
            get {
                return ResourceManager.GetString("LiefIDBT71", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mobil ähnelt.
        /// </summary>
        public static string Mobil {
            get {
                return ResourceManager.GetString("Mobil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NachnameBT44 ähnelt.
        /// </summary>
        public static string NachnameBT44 {
            get {
                return ResourceManager.GetString("NachnameBT44", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NameBT44 ähnelt.
        /// </summary>
        public static string NameBT44 {
            get {
                return ResourceManager.GetString("NameBT44", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NameBT70 ähnelt.
        /// </summary>
        public static string NameBT70 {
            get {
                return ResourceManager.GetString("NameBT70", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NameIntern ähnelt.
        /// </summary>
        public static string NameIntern {
            get {
                return ResourceManager.GetString("NameIntern", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NameInternTooltip ähnelt.
        /// </summary>
        public static string NameInternTooltip {
            get {
                return ResourceManager.GetString("NameInternTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Newsletter ähnelt.
        /// </summary>
        public static string Newsletter {
            get {
                return ResourceManager.GetString("Newsletter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Notizen ähnelt.
        /// </summary>
        public static string Notizen {
            get {
                return ResourceManager.GetString("Notizen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nr ähnelt.
        /// </summary>
        public static string Nr {
            get {
                return ResourceManager.GetString("Nr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number ähnelt.
        /// </summary>
        public static string Number {
            get {
                return ResourceManager.GetString("Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OpenFile ähnelt.
        /// </summary>
        public static string OpenFile {
            get {
                return ResourceManager.GetString("OpenFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OrtBT52 ähnelt.
        /// </summary>
        public static string OrtBT52 {
            get {
                return ResourceManager.GetString("OrtBT52", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OrtBT77 ähnelt.
        /// </summary>
        public static string OrtBT77 {
            get {
                return ResourceManager.GetString("OrtBT77", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PaymentDeadline ähnelt.
        /// </summary>
        public static string PaymentDeadline {
            get {
                return ResourceManager.GetString("PaymentDeadline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PersonalInvocation ähnelt.
        /// </summary>
        public static string PersonalInvocation {
            get {
                return ResourceManager.GetString("PersonalInvocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Phone ähnelt.
        /// </summary>
        public static string Phone {
            get {
                return ResourceManager.GetString("Phone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Place ähnelt.
        /// </summary>
        public static string Place {
            get {
                return ResourceManager.GetString("Place", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PLZBT53 ähnelt.
        /// </summary>
        public static string PLZBT53 {
            get {
                return ResourceManager.GetString("PLZBT53", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PLZBT78 ähnelt.
        /// </summary>
        public static string PLZBT78 {
            get {
                return ResourceManager.GetString("PLZBT78", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PostCode ähnelt.
        /// </summary>
        public static string PostCode {
            get {
                return ResourceManager.GetString("PostCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PostOfficeBox ähnelt.
        /// </summary>
        public static string PostOfficeBox {
            get {
                return ResourceManager.GetString("PostOfficeBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Private ähnelt.
        /// </summary>
        public static string Private {
            get {
                return ResourceManager.GetString("Private", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ProductOfTheSupplier ähnelt.
        /// </summary>
        public static string ProductOfTheSupplier {
            get {
                return ResourceManager.GetString("ProductOfTheSupplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ProduktSearchTooltip ähnelt.
        /// </summary>
        public static string ProduktSearchTooltip {
            get {
                return ResourceManager.GetString("ProduktSearchTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattPerc ähnelt.
        /// </summary>
        public static string RabattPerc {
            get {
                return ResourceManager.GetString("RabattPerc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Registerdate ähnelt.
        /// </summary>
        public static string Registerdate {
            get {
                return ResourceManager.GetString("Registerdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ReminderOn ähnelt.
        /// </summary>
        public static string ReminderOn {
            get {
                return ResourceManager.GetString("ReminderOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RemindersDate ähnelt.
        /// </summary>
        public static string RemindersDate {
            get {
                return ResourceManager.GetString("RemindersDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ReminderText ähnelt.
        /// </summary>
        public static string ReminderText {
            get {
                return ResourceManager.GetString("ReminderText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RemoveLieferanten ähnelt.
        /// </summary>
        public static string RemoveLieferanten {
            get {
                return ResourceManager.GetString("RemoveLieferanten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Salutation ähnelt.
        /// </summary>
        public static string Salutation {
            get {
                return ResourceManager.GetString("Salutation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SindSieSicher ähnelt.
        /// </summary>
        public static string SindSieSicher {
            get {
                return ResourceManager.GetString("SindSieSicher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Status ähnelt.
        /// </summary>
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SteuernummerBT48 ähnelt.
        /// </summary>
        public static string SteuernummerBT48 {
            get {
                return ResourceManager.GetString("SteuernummerBT48", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StraßeBT50 ähnelt.
        /// </summary>
        public static string StraßeBT50 {
            get {
                return ResourceManager.GetString("StraßeBT50", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StraßeBT75 ähnelt.
        /// </summary>
        public static string StraßeBT75 {
            get {
                return ResourceManager.GetString("StraßeBT75", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Street ähnelt.
        /// </summary>
        public static string Street {
            get {
                return ResourceManager.GetString("Street", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Street2 ähnelt.
        /// </summary>
        public static string Street2 {
            get {
                return ResourceManager.GetString("Street2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Suche ähnelt.
        /// </summary>
        public static string Suche {
            get {
                return ResourceManager.GetString("Suche", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die supplier ähnelt.
        /// </summary>
        public static string supplier {
            get {
                return ResourceManager.GetString("supplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TableCount ähnelt.
        /// </summary>
        public static string TableCount {
            get {
                return ResourceManager.GetString("TableCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TelefonBT57 ähnelt.
        /// </summary>
        public static string TelefonBT57 {
            get {
                return ResourceManager.GetString("TelefonBT57", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text ähnelt.
        /// </summary>
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Title ähnelt.
        /// </summary>
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Type ähnelt.
        /// </summary>
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UID ähnelt.
        /// </summary>
        public static string UID {
            get {
                return ResourceManager.GetString("UID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UIDBT48 ähnelt.
        /// </summary>
        public static string UIDBT48 {
            get {
                return ResourceManager.GetString("UIDBT48", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UIDCheck ähnelt.
        /// </summary>
        public static string UIDCheck {
            get {
                return ResourceManager.GetString("UIDCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UIDCheckTooltip ähnelt.
        /// </summary>
        public static string UIDCheckTooltip {
            get {
                return ResourceManager.GetString("UIDCheckTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UIDSchemaBT48 ähnelt.
        /// </summary>
        public static string UIDSchemaBT48 {
            get {
                return ResourceManager.GetString("UIDSchemaBT48", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die VAT ähnelt.
        /// </summary>
        public static string VAT {
            get {
                return ResourceManager.GetString("VAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die VatFree ähnelt.
        /// </summary>
        public static string VatFree {
            get {
                return ResourceManager.GetString("VatFree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die VornameBT44 ähnelt.
        /// </summary>
        public static string VornameBT44 {
            get {
                return ResourceManager.GetString("VornameBT44", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Website ähnelt.
        /// </summary>
        public static string Website {
            get {
                return ResourceManager.GetString("Website", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die WollenSieWirklichAlleKundenPermanentLöschenNKeinPapierkorb ähnelt.
        /// </summary>
        public static string WollenSieWirklichAlleKundenPermanentLöschenNKeinPapierkorb {
            get {
                return ResourceManager.GetString("WollenSieWirklichAlleKundenPermanentLöschenNKeinPapierkorb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZusatzPostfachBT51 ähnelt.
        /// </summary>
        public static string ZusatzPostfachBT51 {
            get {
                return ResourceManager.GetString("ZusatzPostfachBT51", resourceCulture);
            }
        }
    }
}
