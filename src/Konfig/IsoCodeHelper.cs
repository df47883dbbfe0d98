/*
 * Converts between German country names and two-letter country codes through two hard-coded
 * dictionaries, and turns a two-letter code into a three-letter code by searching the region data
 * .NET exposes for its specific cultures. A static constructor fills both dictionaries before any
 * member of the class is first used, so every lookup reads tables that are already complete. The
 * two name/code lookups normalize the casing of their input. They return null for null or empty
 * input, and they also return null, after writing a log entry, when nothing matches. The
 * three-letter conversion never touches the dictionaries and throws instead of returning null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using RestSharp;

namespace SelteFen.Konfig
{
    /// <summary>
    /// All methods are static and only read the two dictionaries. Within this class, nothing writes
    /// to them after the static constructor has run.
    /// </summary>
    public static class IsoCodeHelper
    {
        /// <summary>
        /// Maps a German country name, spelled and cased exactly as in the static constructor, to
        /// its two-letter code. The dictionary uses the default string comparer, which is ordinal
        /// and case-sensitive, so "Deutschland" is a key and "deutschland" is not. readonly only
        /// fixes the reference: because the field is public, any code can still add, change or
        /// remove entries.
        /// </summary>
        public static readonly Dictionary<string, string> CountryToISO2List = new Dictionary<string, string>();
        /// <summary>
        /// Maps an upper-case two-letter code back to a German name. It is filled line by line on
        /// its own, not derived from CountryToISO2List, so the two tables are not exact inverses.
        /// It holds one code more (WS).
        /// </summary>
        public static readonly Dictionary<string, string> ISO2ToCountryList = new Dictionary<string, string>();


        /// <summary>
        /// Runs once, before the first access to any static member. Dictionary.Add throws on a key
        /// that is already present, so a duplicate name in the first block or a duplicate code in
        /// the second makes this constructor fail. The failure surfaces as a
        /// TypeInitializationException, and every later use of the class throws as well. Search the
        /// matching table for the key before adding a line.
        /// </summary>
        static IsoCodeHelper()
        {
            // Forward table, one entry per German name. Values need not be unique: two different
            // names may carry the same code, but a name may appear only once.
            CountryToISO2List.Add("Afghanistan", "AF");
            CountryToISO2List.Add("Ägypten", "EG");
            CountryToISO2List.Add("Albanien", "AL");
            CountryToISO2List.Add("Algerien", "DZ");
            CountryToISO2List.Add("Andorra", "AD");
            CountryToISO2List.Add("Angola", "AO");
            CountryToISO2List.Add("Anguilla", "AI");
            CountryToISO2List.Add("Antarktis", "AQ");
            CountryToISO2List.Add("Antigua und Barbuda", "AG");
            CountryToISO2List.Add("Äquatorial Guinea", "GQ");
            CountryToISO2List.Add("Argentinien", "AR");
            CountryToISO2List.Add("Armenien", "AM");
            CountryToISO2List.Add("Aruba", "AW");
            CountryToISO2List.Add("Aserbaidschan", "AZ");
            CountryToISO2List.Add("Äthiopien", "ET");
            CountryToISO2List.Add("Australien", "AU");
            CountryToISO2List.Add("Bahamas", "BS");
            CountryToISO2List.Add("Bahrain", "BH");
            CountryToISO2List.Add("Bangladesh", "BD");
            CountryToISO2List.Add("Barbados", "BB");
            CountryToISO2List.Add("Belgien", "BE");
            CountryToISO2List.Add("Belize", "BZ");
            CountryToISO2List.Add("Benin", "BJ");
            CountryToISO2List.Add("Bermudas", "BM");
            CountryToISO2List.Add("Bhutan", "BT");
            CountryToISO2List.Add("Birma", "MM");
            CountryToISO2List.Add("Bolivien", "BO");
            CountryToISO2List.Add("Bosnien-Herzegowina", "BA");
            CountryToISO2List.Add("Botswana", "BW");
            CountryToISO2List.Add("Bouvet Inseln", "BV");
            CountryToISO2List.Add("Brasilien", "BR");
            CountryToISO2List.Add("Britisch-Indischer Ozean", "IO");
            CountryToISO2List.Add("Brunei", "BN");
            CountryToISO2List.Add("Bulgarien", "BG");
            CountryToISO2List.Add("Burkina Faso", "BF");
            CountryToISO2List.Add("Burundi", "BI");
            CountryToISO2List.Add("Chile", "CL");
            CountryToISO2List.Add("China", "CN");
            CountryToISO2List.Add("Christmas Island", "CX");
            CountryToISO2List.Add("Cook Inseln", "CK");
            CountryToISO2List.Add("Costa Rica", "CR");
            CountryToISO2List.Add("Dänemark", "DK");
            CountryToISO2List.Add("Deutschland", "DE");
            CountryToISO2List.Add("Djibuti", "DJ");
            CountryToISO2List.Add("Dominika", "DM");
            CountryToISO2List.Add("Dominikanische Republik", "DO");
            CountryToISO2List.Add("Ecuador", "EC");
            CountryToISO2List.Add("El Salvador", "SV");
            CountryToISO2List.Add("Elfenbeinkuste", "CI");
            CountryToISO2List.Add("Eritrea", "ER");
            CountryToISO2List.Add("Estland", "EE");
            CountryToISO2List.Add("Falkland Inseln", "FK");
            CountryToISO2List.Add("Feröer Inseln", "FO");
            CountryToISO2List.Add("Fidschi", "FJ");
            CountryToISO2List.Add("Finnland", "FI");
            CountryToISO2List.Add("Frankreich", "FR");
            CountryToISO2List.Add("Französisch Polynesien", "PF");
            CountryToISO2List.Add("Französisches Sud-Territorium", "TF");
            CountryToISO2List.Add("Gabun", "GA");
            CountryToISO2List.Add("Gambia", "GM");
            CountryToISO2List.Add("Georgien", "GE");
            CountryToISO2List.Add("Ghana", "GH");
            CountryToISO2List.Add("Gibraltar", "GI");
            CountryToISO2List.Add("Grenada", "GD");
            CountryToISO2List.Add("Griechenland", "GR");
            CountryToISO2List.Add("Grönland", "GL");
            // This name and the next map to different codes, UK and GB. Both codes also appear as
            // keys in the reverse table, each with its own name.
            CountryToISO2List.Add("Vereinigtes Königreich", "UK");
            CountryToISO2List.Add("Großbritannien", "GB");
            CountryToISO2List.Add("Guadeloupe", "GP");
            CountryToISO2List.Add("Guam", "GU");
            CountryToISO2List.Add("Guatemala", "GT");
            CountryToISO2List.Add("Guinea", "GN");
            CountryToISO2List.Add("Guinea Bissau", "GW");
            CountryToISO2List.Add("Guyana", "GY");
            CountryToISO2List.Add("Haiti", "HT");
            CountryToISO2List.Add("Heard und McDonald Islands", "HM");
            CountryToISO2List.Add("Honduras", "HN");
            CountryToISO2List.Add("Hong Kong", "HK");
            CountryToISO2List.Add("Indien", "IN");
            CountryToISO2List.Add("Indonesien", "ID");
            CountryToISO2List.Add("Irak", "IQ");
            CountryToISO2List.Add("Iran", "IR");
            CountryToISO2List.Add("Irland", "IE");
            CountryToISO2List.Add("Island", "IS");
            CountryToISO2List.Add("Israel", "IL");
            CountryToISO2List.Add("Italien", "IT");
            CountryToISO2List.Add("Jamaika", "JM");
            CountryToISO2List.Add("Japan", "JP");
            CountryToISO2List.Add("Jemen", "YE");
            CountryToISO2List.Add("Jordanien", "JO");
            CountryToISO2List.Add("Jugoslawien", "YU");
            CountryToISO2List.Add("Kaiman Inseln", "KY");
            CountryToISO2List.Add("Kambodscha", "KH");
            CountryToISO2List.Add("Kamerun", "CM");
            CountryToISO2List.Add("Kanada", "CA");
            CountryToISO2List.Add("Kap Verde", "CV");
            CountryToISO2List.Add("Kasachstan", "KZ");
            CountryToISO2List.Add("Kenia", "KE");
            CountryToISO2List.Add("Kirgisistan", "KG");
            CountryToISO2List.Add("Kiribati", "KI");
            CountryToISO2List.Add("Kokosinseln", "CC");
            CountryToISO2List.Add("Kolumbien", "CO");
            CountryToISO2List.Add("Komoren", "KM");
            CountryToISO2List.Add("Kongo", "CG");
            CountryToISO2List.Add("Kongo, Demokratische Republik", "CD");
            CountryToISO2List.Add("Kroatien", "HR");
            CountryToISO2List.Add("Kuba", "CU");
            CountryToISO2List.Add("Kuwait", "KW");
            CountryToISO2List.Add("Laos", "LA");
            CountryToISO2List.Add("Lesotho", "LS");
            CountryToISO2List.Add("Lettland", "LV");
            CountryToISO2List.Add("Libanon", "LB");
            CountryToISO2List.Add("Liberia", "LR");
            CountryToISO2List.Add("Libyen", "LY");
            CountryToISO2List.Add("Liechtenstein", "LI");
            CountryToISO2List.Add("Litauen", "LT");
            CountryToISO2List.Add("Luxemburg", "LU");
            CountryToISO2List.Add("Macao", "MO");
            CountryToISO2List.Add("Madagaskar", "MG");
            CountryToISO2List.Add("Malawi", "MW");
            CountryToISO2List.Add("Malaysia", "MY");
            CountryToISO2List.Add("Malediven", "MV");
            CountryToISO2List.Add("Mali", "ML");
            CountryToISO2List.Add("Malta", "MT");
            CountryToISO2List.Add("Marianen", "MP");
            CountryToISO2List.Add("Marokko", "MA");
            CountryToISO2List.Add("Marshall Inseln", "MH");
            CountryToISO2List.Add("Martinique", "MQ");
            CountryToISO2List.Add("Mauretanien", "MR");
            CountryToISO2List.Add("Mauritius", "MU");
            CountryToISO2List.Add("Mayotte", "YT");
            CountryToISO2List.Add("Mazedonien", "MK");
            CountryToISO2List.Add("Mexiko", "MX");
            CountryToISO2List.Add("Mikronesien", "FM");
            CountryToISO2List.Add("Mocambique", "MZ");
            CountryToISO2List.Add("Moldavien", "MD");
            CountryToISO2List.Add("Monaco", "MC");
            CountryToISO2List.Add("Mongolei", "MN");
            CountryToISO2List.Add("Montserrat", "MS");
            CountryToISO2List.Add("Namibia", "NA");
            CountryToISO2List.Add("Nauru", "NR");
            CountryToISO2List.Add("Nepal", "NP");
            CountryToISO2List.Add("Neukaledonien", "NC");
            CountryToISO2List.Add("Neuseeland", "NZ");
            CountryToISO2List.Add("Nicaragua", "NI");
            CountryToISO2List.Add("Niederlande", "NL");
            CountryToISO2List.Add("Niederlandische Antillen", "AN");
            CountryToISO2List.Add("Niger", "NE");
            CountryToISO2List.Add("Nigeria", "NG");
            CountryToISO2List.Add("Niue", "NU");
            CountryToISO2List.Add("Nord Korea", "KP");
            CountryToISO2List.Add("Norfolk Inseln", "NF");
            CountryToISO2List.Add("Norwegen", "NO");
            CountryToISO2List.Add("Oman", "OM");
            CountryToISO2List.Add("Österreich", "AT");
            CountryToISO2List.Add("Pakistan", "PK");
            CountryToISO2List.Add("Palau", "PW");
            CountryToISO2List.Add("Panama", "PA");
            CountryToISO2List.Add("Papua Neuguinea", "PG");
            CountryToISO2List.Add("Paraguay", "PY");
            CountryToISO2List.Add("Peru", "PE");
            CountryToISO2List.Add("Philippinen", "PH");
            CountryToISO2List.Add("Pitcairn", "PN");
            CountryToISO2List.Add("Polen", "PL");
            CountryToISO2List.Add("Portugal", "PT");
            CountryToISO2List.Add("Puerto Rico", "PR");
            CountryToISO2List.Add("Qatar", "QA");
            CountryToISO2List.Add("Reunion", "RE");
            CountryToISO2List.Add("Ruanda", "RW");
            CountryToISO2List.Add("Rumänien", "RO");
            CountryToISO2List.Add("Russland", "RU");
            CountryToISO2List.Add("Saint Lucia", "LC");
            CountryToISO2List.Add("Sambia", "ZM");
            CountryToISO2List.Add("Samoa", "AS");
            CountryToISO2List.Add("San Marino", "SM");
            CountryToISO2List.Add("Sao Tome", "ST");
            CountryToISO2List.Add("Saudi Arabien", "SA");
            CountryToISO2List.Add("Schweden", "SE");
            CountryToISO2List.Add("Schweiz", "CH");
            CountryToISO2List.Add("Senegal", "SN");
            CountryToISO2List.Add("Seychellen", "SC");
            CountryToISO2List.Add("Sierra Leone", "SL");
            CountryToISO2List.Add("Singapur", "SG");
            CountryToISO2List.Add("Slowakei", "SK");
            CountryToISO2List.Add("Slowenien", "SI");
            CountryToISO2List.Add("Solomon Inseln", "SB");
            CountryToISO2List.Add("Somalia", "SO");
            CountryToISO2List.Add("South Georgia, South Sandwich Isl.", "GS");
            CountryToISO2List.Add("Spanien", "ES");
            CountryToISO2List.Add("Sri Lanka", "LK");
            CountryToISO2List.Add("St. Helena", "SH");
            CountryToISO2List.Add("St. Kitts Nevis Anguilla", "KN");
            CountryToISO2List.Add("St. Pierre und Miquelon", "PM");
            CountryToISO2List.Add("St. Vincent", "VC");
            CountryToISO2List.Add("Sud Korea", "KR");
            CountryToISO2List.Add("Sudafrika", "ZA");
            CountryToISO2List.Add("Sudan", "SD");
            CountryToISO2List.Add("Surinam", "SR");
            CountryToISO2List.Add("Svalbard und Jan Mayen Islands", "SJ");
            CountryToISO2List.Add("Swasiland", "SZ");
            CountryToISO2List.Add("Syrien", "SY");
            CountryToISO2List.Add("Tadschikistan", "TJ");
            CountryToISO2List.Add("Taiwan", "TW");
            CountryToISO2List.Add("Tansania", "TZ");
            CountryToISO2List.Add("Thailand", "TH");
            CountryToISO2List.Add("Timor", "TP");
            CountryToISO2List.Add("Togo", "TG");
            CountryToISO2List.Add("Tokelau", "TK");
            CountryToISO2List.Add("Tonga", "TO");
            CountryToISO2List.Add("Trinidad Tobago", "TT");
            CountryToISO2List.Add("Tschad", "TD");
            CountryToISO2List.Add("Tschechische Republik", "CZ");
            CountryToISO2List.Add("Tunesien", "TN");
            CountryToISO2List.Add("Turkei", "TR");
            CountryToISO2List.Add("Turkmenistan", "TM");
            CountryToISO2List.Add("Turks und Kaikos Inseln", "TC");
            CountryToISO2List.Add("Tuvalu", "TV");
            CountryToISO2List.Add("Uganda", "UG");
            CountryToISO2List.Add("Ukraine", "UA");
            CountryToISO2List.Add("Ungarn", "HU");
            CountryToISO2List.Add("Uruguay", "UY");
            CountryToISO2List.Add("Usbekistan", "UZ");
            CountryToISO2List.Add("Vanuatu", "VU");
            CountryToISO2List.Add("Vatikan", "VA");
            CountryToISO2List.Add("Venezuela", "VE");
            CountryToISO2List.Add("Vereinigte Arabische Emirate", "AE");
            CountryToISO2List.Add("Vereinigte Staaten von Amerika", "US");
            CountryToISO2List.Add("Vietnam", "VN");
            CountryToISO2List.Add("Virgin Island (Brit.)", "VG");
            CountryToISO2List.Add("Virgin Island (USA)", "VI");
            CountryToISO2List.Add("Wallis et Futuna", "WF");
            CountryToISO2List.Add("Weissrussland", "BY");
            CountryToISO2List.Add("Westsahara", "EH");
            CountryToISO2List.Add("Zentralafrikanische Republik", "CF");
            CountryToISO2List.Add("Zimbabwe", "ZW");
            CountryToISO2List.Add("Zypern", "CY");


            // Reverse table, in the same order as the forward one. Keys are upper case because
            // GetGermanCountryFromISO2 upper-cases its input before the lookup, so a lower-case
            // key added here could never be found.
            ISO2ToCountryList.Add("AF", "Afghanistan");
            ISO2ToCountryList.Add("EG", "Ägypten");
            ISO2ToCountryList.Add("AL", "Albanien");
            ISO2ToCountryList.Add("DZ", "Algerien");
            ISO2ToCountryList.Add("AD", "Andorra");
            ISO2ToCountryList.Add("AO", "Angola");
            ISO2ToCountryList.Add("AI", "Anguilla");
            ISO2ToCountryList.Add("AQ", "Antarktis");
            ISO2ToCountryList.Add("AG", "Antigua und Barbuda");
            ISO2ToCountryList.Add("GQ", "Äquatorial Guinea");
            ISO2ToCountryList.Add("AR", "Argentinien");
            ISO2ToCountryList.Add("AM", "Armenien");
            ISO2ToCountryList.Add("AW", "Aruba");
            ISO2ToCountryList.Add("AZ", "Aserbaidschan");
            ISO2ToCountryList.Add("ET", "Äthiopien");
            ISO2ToCountryList.Add("AU", "Australien");
            ISO2ToCountryList.Add("BS", "Bahamas");
            ISO2ToCountryList.Add("BH", "Bahrain");
            ISO2ToCountryList.Add("BD", "Bangladesh");
            ISO2ToCountryList.Add("BB", "Barbados");
            ISO2ToCountryList.Add("BE", "Belgien");
            ISO2ToCountryList.Add("BZ", "Belize");
            ISO2ToCountryList.Add("BJ", "Benin");
            ISO2ToCountryList.Add("BM", "Bermudas");
            ISO2ToCountryList.Add("BT", "Bhutan");
            ISO2ToCountryList.Add("MM", "Birma");
            ISO2ToCountryList.Add("BO", "Bolivien");
            ISO2ToCountryList.Add("BA", "Bosnien-Herzegowina");
            ISO2ToCountryList.Add("BW", "Botswana");
            ISO2ToCountryList.Add("BV", "Bouvet Inseln");
            ISO2ToCountryList.Add("BR", "Brasilien");
            ISO2ToCountryList.Add("IO", "Britisch-Indischer Ozean");
            ISO2ToCountryList.Add("BN", "Brunei");
            ISO2ToCountryList.Add("BG", "Bulgarien");
            ISO2ToCountryList.Add("BF", "Burkina Faso");
            ISO2ToCountryList.Add("BI", "Burundi");
            ISO2ToCountryList.Add("CL", "Chile");
            ISO2ToCountryList.Add("CN", "China");
            ISO2ToCountryList.Add("CX", "Christmas Island");
            ISO2ToCountryList.Add("CK", "Cook Inseln");
            ISO2ToCountryList.Add("CR", "Costa Rica");
            ISO2ToCountryList.Add("DK", "Dänemark");
            ISO2ToCountryList.Add("DE", "Deutschland");
            ISO2ToCountryList.Add("DJ", "Djibuti");
            ISO2ToCountryList.Add("DM", "Dominika");
            ISO2ToCountryList.Add("DO", "Dominikanische Republik");
            ISO2ToCountryList.Add("EC", "Ecuador");
            ISO2ToCountryList.Add("SV", "El Salvador");
            ISO2ToCountryList.Add("CI", "Elfenbeinkuste");
            ISO2ToCountryList.Add("ER", "Eritrea");
            ISO2ToCountryList.Add("EE", "Estland");
            ISO2ToCountryList.Add("FK", "Falkland Inseln");
            ISO2ToCountryList.Add("FO", "Feröer Inseln");
            ISO2ToCountryList.Add("FJ", "Fidschi");
            ISO2ToCountryList.Add("FI", "Finnland");
            ISO2ToCountryList.Add("FR", "Frankreich");
            ISO2ToCountryList.Add("PF", "Französisch Polynesien");
            ISO2ToCountryList.Add("TF", "Französisches Sud-Territorium");
            ISO2ToCountryList.Add("GA", "Gabun");
            ISO2ToCountryList.Add("GM", "Gambia");
            ISO2ToCountryList.Add("GE", "Georgien");
            ISO2ToCountryList.Add("GH", "Ghana");
            ISO2ToCountryList.Add("GI", "Gibraltar");
            ISO2ToCountryList.Add("GD", "Grenada");
            ISO2ToCountryList.Add("GR", "Griechenland");
            ISO2ToCountryList.Add("GL", "Grönland");
            ISO2ToCountryList.Add("UK", "Vereinigtes Königreich");
            ISO2ToCountryList.Add("GB", "Großbritannien");
            ISO2ToCountryList.Add("GP", "Guadeloupe");
            ISO2ToCountryList.Add("GU", "Guam");
            ISO2ToCountryList.Add("GT", "Guatemala");
            ISO2ToCountryList.Add("GN", "Guinea");
            ISO2ToCountryList.Add("GW", "Guinea Bissau");
            ISO2ToCountryList.Add("GY", "Guyana");
            ISO2ToCountryList.Add("HT", "Haiti");
            ISO2ToCountryList.Add("HM", "Heard und McDonald Islands");
            ISO2ToCountryList.Add("HN", "Honduras");
            ISO2ToCountryList.Add("HK", "Hong Kong");
            ISO2ToCountryList.Add("IN", "Indien");
            ISO2ToCountryList.Add("ID", "Indonesien");
            ISO2ToCountryList.Add("IQ", "Irak");
            ISO2ToCountryList.Add("IR", "Iran");
            ISO2ToCountryList.Add("IE", "Irland");
            ISO2ToCountryList.Add("IS", "Island");
            ISO2ToCountryList.Add("IL", "Israel");
            ISO2ToCountryList.Add("IT", "Italien");
            ISO2ToCountryList.Add("JM", "Jamaika");
            ISO2ToCountryList.Add("JP", "Japan");
            ISO2ToCountryList.Add("YE", "Jemen");
            ISO2ToCountryList.Add("JO", "Jordanien");
            ISO2ToCountryList.Add("YU", "Jugoslawien");
            ISO2ToCountryList.Add("KY", "Kaiman Inseln");
            ISO2ToCountryList.Add("KH", "Kambodscha");
            ISO2ToCountryList.Add("CM", "Kamerun");
            ISO2ToCountryList.Add("CA", "Kanada");
            ISO2ToCountryList.Add("CV", "Kap Verde");
            ISO2ToCountryList.Add("KZ", "Kasachstan");
            ISO2ToCountryList.Add("KE", "Kenia");
            ISO2ToCountryList.Add("KG", "Kirgisistan");
            ISO2ToCountryList.Add("KI", "Kiribati");
            ISO2ToCountryList.Add("CC", "Kokosinseln");
            ISO2ToCountryList.Add("CO", "Kolumbien");
            ISO2ToCountryList.Add("KM", "Komoren");
            ISO2ToCountryList.Add("CG", "Kongo");
            ISO2ToCountryList.Add("CD", "Kongo, Demokratische Republik");
            ISO2ToCountryList.Add("HR", "Kroatien");
            ISO2ToCountryList.Add("CU", "Kuba");
            ISO2ToCountryList.Add("KW", "Kuwait");
            ISO2ToCountryList.Add("LA", "Laos");
            ISO2ToCountryList.Add("LS", "Lesotho");
            ISO2ToCountryList.Add("LV", "Lettland");
            ISO2ToCountryList.Add("LB", "Libanon");
            ISO2ToCountryList.Add("LR", "Liberia");
            ISO2ToCountryList.Add("LY", "Libyen");
            ISO2ToCountryList.Add("LI", "Liechtenstein");
            ISO2ToCountryList.Add("LT", "Litauen");
            ISO2ToCountryList.Add("LU", "Luxemburg");
            ISO2ToCountryList.Add("MO", "Macao");
            ISO2ToCountryList.Add("MG", "Madagaskar");
            ISO2ToCountryList.Add("MW", "Malawi");
            ISO2ToCountryList.Add("MY", "Malaysia");
            ISO2ToCountryList.Add("MV", "Malediven");
            ISO2ToCountryList.Add("ML", "Mali");
            ISO2ToCountryList.Add("MT", "Malta");
            ISO2ToCountryList.Add("MP", "Marianen");
            ISO2ToCountryList.Add("MA", "Marokko");
            ISO2ToCountryList.Add("MH", "Marshall Inseln");
            ISO2ToCountryList.Add("MQ", "Martinique");
            ISO2ToCountryList.Add("MR", "Mauretanien");
            ISO2ToCountryList.Add("MU", "Mauritius");
            ISO2ToCountryList.Add("YT", "Mayotte");
            ISO2ToCountryList.Add("MK", "Mazedonien");
            ISO2ToCountryList.Add("MX", "Mexiko");
            ISO2ToCountryList.Add("FM", "Mikronesien");
            ISO2ToCountryList.Add("MZ", "Mocambique");
            ISO2ToCountryList.Add("MD", "Moldavien");
            ISO2ToCountryList.Add("MC", "Monaco");
            ISO2ToCountryList.Add("MN", "Mongolei");
            ISO2ToCountryList.Add("MS", "Montserrat");
            ISO2ToCountryList.Add("NA", "Namibia");
            ISO2ToCountryList.Add("NR", "Nauru");
            ISO2ToCountryList.Add("NP", "Nepal");
            ISO2ToCountryList.Add("NC", "Neukaledonien");
            ISO2ToCountryList.Add("NZ", "Neuseeland");
            ISO2ToCountryList.Add("NI", "Nicaragua");
            ISO2ToCountryList.Add("NL", "Niederlande");
            ISO2ToCountryList.Add("AN", "Niederlandische Antillen");
            ISO2ToCountryList.Add("NE", "Niger");
            ISO2ToCountryList.Add("NG", "Nigeria");
            ISO2ToCountryList.Add("NU", "Niue");
            ISO2ToCountryList.Add("KP", "Nord Korea");
            ISO2ToCountryList.Add("NF", "Norfolk Inseln");
            ISO2ToCountryList.Add("NO", "Norwegen");
            ISO2ToCountryList.Add("OM", "Oman");
            ISO2ToCountryList.Add("AT", "Österreich");
            ISO2ToCountryList.Add("PK", "Pakistan");
            ISO2ToCountryList.Add("PW", "Palau");
            ISO2ToCountryList.Add("PA", "Panama");
            ISO2ToCountryList.Add("PG", "Papua Neuguinea");
            ISO2ToCountryList.Add("PY", "Paraguay");
            ISO2ToCountryList.Add("PE", "Peru");
            ISO2ToCountryList.Add("PH", "Philippinen");
            ISO2ToCountryList.Add("PN", "Pitcairn");
            ISO2ToCountryList.Add("PL", "Polen");
            ISO2ToCountryList.Add("PT", "Portugal");
            ISO2ToCountryList.Add("PR", "Puerto Rico");
            ISO2ToCountryList.Add("QA", "Qatar");
            ISO2ToCountryList.Add("RE", "Reunion");
            ISO2ToCountryList.Add("RW", "Ruanda");
            ISO2ToCountryList.Add("RO", "Rumänien");
            ISO2ToCountryList.Add("RU", "Russland");
            ISO2ToCountryList.Add("LC", "Saint Lucia");
            ISO2ToCountryList.Add("ZM", "Sambia");
            ISO2ToCountryList.Add("AS", "Samoa");
            // A second code for a name that is already present. Values may repeat in this table,
            // keys may not. GetISO2FromCountryGermanLang("Samoa") returns AS, so WS turned into a
            // name and back comes out as AS.
            ISO2ToCountryList.Add("WS", "Samoa");
            ISO2ToCountryList.Add("SM", "San Marino");
            ISO2ToCountryList.Add("ST", "Sao Tome");
            ISO2ToCountryList.Add("SA", "Saudi Arabien");
            ISO2ToCountryList.Add("SE", "Schweden");
            ISO2ToCountryList.Add("CH", "Schweiz");
            ISO2ToCountryList.Add("SN", "Senegal");
            ISO2ToCountryList.Add("SC", "Seychellen");
            ISO2ToCountryList.Add("SL", "Sierra Leone");
            ISO2ToCountryList.Add("SG", "Singapur");
            // This name equals the forward key "Slowakei". A name taken from this table and
            // fed back into GetISO2FromCountryGermanLang must still match a forward key exactly
            // after that method's case normalization.
            ISO2ToCountryList.Add("SK", "Slowakei");
            ISO2ToCountryList.Add("SI", "Slowenien");
            ISO2ToCountryList.Add("SB", "Solomon Inseln");
            ISO2ToCountryList.Add("SO", "Somalia");
            ISO2ToCountryList.Add("GS", "South Georgia, South Sandwich Isl.");
            ISO2ToCountryList.Add("ES", "Spanien");
            ISO2ToCountryList.Add("LK", "Sri Lanka");
            ISO2ToCountryList.Add("SH", "St. Helena");
            ISO2ToCountryList.Add("KN", "St. Kitts Nevis Anguilla");
            ISO2ToCountryList.Add("PM", "St. Pierre und Miquelon");
            ISO2ToCountryList.Add("VC", "St. Vincent");
            ISO2ToCountryList.Add("KR", "Sud Korea");
            ISO2ToCountryList.Add("ZA", "Sudafrika");
            ISO2ToCountryList.Add("SD", "Sudan");
            ISO2ToCountryList.Add("SR", "Surinam");
            ISO2ToCountryList.Add("SJ", "Svalbard und Jan Mayen Islands");
            ISO2ToCountryList.Add("SZ", "Swasiland");
            ISO2ToCountryList.Add("SY", "Syrien");
         
            ISO2ToCountryList.Add("TJ", "Tadschikistan");
            ISO2ToCountryList.Add("TW", "Taiwan");
            ISO2ToCountryList.Add("TZ", "Tansania");
            ISO2ToCountryList.Add("TH", "Thailand");
            ISO2ToCountryList.Add("TP", "Timor");
            ISO2ToCountryList.Add("TG", "Togo");
            ISO2ToCountryList.Add("TK", "Tokelau");
            ISO2ToCountryList.Add("TO", "Tonga");
            ISO2ToCountryList.Add("TT", "Trinidad Tobago");
            ISO2ToCountryList.Add("TD", "Tschad");
            ISO2ToCountryList.Add("CZ", "Tschechische Republik");
            ISO2ToCountryList.Add("TN", "Tunesien");
            ISO2ToCountryList.Add("TR", "Turkei");
            ISO2ToCountryList.Add("TM", "Turkmenistan");
            ISO2ToCountryList.Add("TC", "Turks und Kaikos Inseln");
            ISO2ToCountryList.Add("TV", "Tuvalu");
            ISO2ToCountryList.Add("UG", "Uganda");
            ISO2ToCountryList.Add("UA", "Ukraine");
            ISO2ToCountryList.Add("HU", "Ungarn");
            ISO2ToCountryList.Add("UY", "Uruguay");
            ISO2ToCountryList.Add("UZ", "Usbekistan");
            ISO2ToCountryList.Add("VU", "Vanuatu");
            ISO2ToCountryList.Add("VA", "Vatikan");
            ISO2ToCountryList.Add("VE", "Venezuela");
            ISO2ToCountryList.Add("AE", "Vereinigte Arabische Emirate");
            ISO2ToCountryList.Add("US", "Vereinigte Staaten von Amerika");
            ISO2ToCountryList.Add("VN", "Vietnam");
            ISO2ToCountryList.Add("VG", "Virgin Island (Brit.)");
            ISO2ToCountryList.Add("VI", "Virgin Island (USA)");
            ISO2ToCountryList.Add("WF", "Wallis et Futuna");
            ISO2ToCountryList.Add("BY", "Weissrussland");
            ISO2ToCountryList.Add("EH", "Westsahara");
            ISO2ToCountryList.Add("CF", "Zentralafrikanische Republik");
            ISO2ToCountryList.Add("ZW", "Zimbabwe");
            ISO2ToCountryList.Add("CY", "Zypern");

        }
        public static List<string> var = new List<string>();
        /// <summary>
        /// Returns the two-letter code for a German country name, or null. Null or empty input
        /// returns null without logging; any other miss is logged first and then also returns null.
        /// Callers must therefore check for null in both cases and cannot tell the two apart from
        /// the return value alone.
        /// </summary>
        public static string GetISO2FromCountryGermanLang(string pCountryName)
        {
            // IsNullOrEmpty does not cover whitespace, so "  " passes this check, misses the
            // lookup and is logged as a missing country.
            if (string.IsNullOrEmpty(pCountryName))
            {
                return null;
            }

            // The input is lower-cased with the current culture's rules and then passed to
            // Helpers.FirstLetterToUpperCase. Whatever that call returns must equal a key
            // character for character. Names whose later words start with capitals, such as "Costa
            // Rica" or "Bosnien-Herzegowina", match only if the helper restores that exact casing.
            // "Antigua und Barbuda" matches only if the middle word stays lower case.
            var newPCountryName = Helpers.FirstLetterToUpperCase(pCountryName.ToLower());
            // The check and the read use the same normalized string, so the indexer below cannot
            // throw KeyNotFoundException.
            if (IsoCodeHelper.CountryToISO2List.ContainsKey(newPCountryName))
            {
                return IsoCodeHelper.CountryToISO2List[newPCountryName];
            }
            // The log text carries the caller's original spelling, not the normalized string, so
            // the entry shows exactly what was passed in. The second argument to
            // Common.WriteToLogfile is a fixed label for this method.
            Common.WriteToLogfile("Missing country with code: " + pCountryName,"GetISO2FromCountry exception");
            return null;
        }

        /// <summary>
        /// Mirrors GetISO2FromCountryGermanLang in the other direction. It returns the German name
        /// for a two-letter code, returns null silently for null or empty input, and returns null
        /// after a log entry for an unknown code.
        /// </summary>
        public static string GetGermanCountryFromISO2(string pIso2)
        {
            // As in the forward lookup, whitespace-only input is not caught here; it misses the
            // lookup and gets logged.
            if (string.IsNullOrEmpty(pIso2))
            {
                return null;
            }

            // Upper-casing uses the current culture and brings the input to the form of the keys,
            // so "at", "At" and "AT" all yield "Österreich". Length is not checked: "DEU" simply
            // misses and is logged.
            var newPIso2 = pIso2.ToUpper();
            if (IsoCodeHelper.ISO2ToCountryList.ContainsKey(newPIso2))
            {
                return IsoCodeHelper.ISO2ToCountryList[newPIso2];
            }
            // Logs the code as the caller passed it, before upper-casing, under a label of its own
            // so the two lookups can be told apart in the log.
            Common.WriteToLogfile("Missing country with code: " + pIso2, "GetCountryFromISO2 exception");
            return null;
        }


        /// <summary>
        /// Returns the three-letter code for a two-letter code by scanning the regions behind the
        /// installed specific cultures. ISO2ToCountryList plays no part here. A code the reverse
        /// table knows can still end in an exception when no specific culture carries that region,
        /// and the result depends on the culture data of the machine running the code.
        /// </summary>
        public static string GetISO3FromISO2(string twoLetterCountryCode)
        {
            // Null, or any length other than two, throws ArgumentException before the scan starts,
            // so "D" or "DEU" never reach the loop. Unlike the two lookups above, empty input
            // throws instead of returning null.
            if (twoLetterCountryCode == null || twoLetterCountryCode.Length != 2)
            {
                throw new ArgumentException("name must be three letters.");
            }

            // Specific cultures, such as de-DE, are tied to a region, so RegionInfo can be built
            // from their names; a neutral culture such as de names no region. The array is fetched
            // anew on every call, so each call pays for a full enumeration.
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);

            // Goes through the cultures in the order GetCultures returns them, stopping at the
            // first whose region has the requested two-letter code.
            foreach (CultureInfo culture in cultures)
            {
                // One RegionInfo is built per culture. Many cultures share a region: de-CH and
                // fr-CH both give CH. Whichever of them matches first, the three-letter name is
                // the same, so the culture order does not change the result.
                RegionInfo region = new RegionInfo(culture.Name);

                // Both sides are upper-cased, so the input's case does not matter. For example,
                // "de" becomes "DE", matches the region of de-DE and returns "DEU".
                if (region.TwoLetterISORegionName.ToUpper() == twoLetterCountryCode.ToUpper())
                {
                    return region.ThreeLetterISORegionName;
                }
            }

            // Reached only after every specific culture has been checked without a match. This
            // method therefore hands callers either a three-letter code or an exception, never
            // null, and callers that treat an unknown code as normal must catch ArgumentException.
            throw new ArgumentException("Could not get country code");
        }
    }
}
