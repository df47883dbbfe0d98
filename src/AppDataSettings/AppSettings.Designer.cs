namespace SelteFen.AppDataSettings
{
    using System;
    using System.Linq;
    
    
    /// <summary>
    /// Proxy class for setting values.
    /// </summary>
    public partial class AppSettings
    {
        public static global::System.Nullable<decimal> MahnungZahlungserinnerungZinsen
        {
            get
            {
                return GetValue((global::System.Nullable<decimal>)null, "MahnungZahlungserinnerungZinsen");
            }
            set
            {
                SetValue(value, "MahnungZahlungserinnerungZinsen");
                NotifyStaticPropertyChanged("MahnungZahlungserinnerungZinsen");
            }
        }

        public static global::System.Nullable<int> MahnungErsteMahnungFrist
        {
            get
            {
                return GetValue((global::System.Nullable<int>)(14), "MahnungErsteMahnungFrist");
            }
            set
            {
                SetValue(value.HasValue ? (decimal?)value.Value : null, "MahnungErsteMahnungFrist");
                NotifyStaticPropertyChanged("MahnungErsteMahnungFrist");
            }
        }

        public static global::System.Nullable<int> MahnungLetzteMahnungFrist
        {
            get
            {
                return GetValue((global::System.Nullable<int>)(14), "MahnungLetzteMahnungFrist");
            }
            set
            {
                SetValue(value.HasValue ? (decimal?)value.Value : null, "MahnungLetzteMahnungFrist");
                NotifyStaticPropertyChanged("MahnungLetzteMahnungFrist");
            }
        }

        public static bool MailPersoenlicheAnrede
        {
            get
            {
                return GetValue((bool)(false), "MailPersoenlicheAnrede");
            }
            set
            {
                SetValue(value, "MailPersoenlicheAnrede");
                NotifyStaticPropertyChanged("MailPersoenlicheAnrede");
            }
        }

        public static System.Collections.Generic.List<Ust> UstListe
        {
            get
            {
                //Aus Display kann man nichts auswählen, muss also einen Wert zurückgeben
                if (VerrechneUst == false)
                    return new System.Collections.Generic.List<Ust>{new Ust{Name = "0%", Prozent = 0}};

                var ustList = new System.Collections.Generic.List<Ust>();

                CheckAndAddUSt(ustList, StandardUst);
                CheckAndAddUSt(ustList, Ust1);
                CheckAndAddUSt(ustList, Ust2);
                CheckAndAddUSt(ustList, Ust3);
                CheckAndAddUSt(ustList, Ust4);
                CheckAndAddUSt(ustList, Ust5);
                CheckAndAddUSt(ustList, Ust6);
                CheckAndAddUSt(ustList, Ust7);
                CheckAndAddUSt(ustList, Ust8);
                CheckAndAddUSt(ustList, Ust9);
                CheckAndAddUSt(ustList, Ust10);
                CheckAndAddUSt(ustList, Ust11);
                CheckAndAddUSt(ustList, Ust12);
                CheckAndAddUSt(ustList, Ust13);
                CheckAndAddUSt(ustList, Ust14);
                CheckAndAddUSt(ustList, Ust15);
                CheckAndAddUSt(ustList, Ust16);
                CheckAndAddUSt(ustList, Ust17);
                CheckAndAddUSt(ustList, Ust18);
                CheckAndAddUSt(ustList, Ust19);
                CheckAndAddUSt(ustList, Ust20);
                CheckAndAddUSt(ustList, Ust21);
                CheckAndAddUSt(ustList, Ust22);
                CheckAndAddUSt(ustList, Ust23);
                CheckAndAddUSt(ustList, Ust24);
                CheckAndAddUSt(ustList, Ust25);
                CheckAndAddUSt(ustList, Ust26);
                CheckAndAddUSt(ustList, Ust27);
                CheckAndAddUSt(ustList, Ust28);
                CheckAndAddUSt(ustList, Ust29);
                CheckAndAddUSt(ustList, Ust30);
                CheckAndAddUSt(ustList, Ust31);
                CheckAndAddUSt(ustList, Ust32);
                CheckAndAddUSt(ustList, Ust33);
                CheckAndAddUSt(ustList, Ust34);
                CheckAndAddUSt(ustList, Ust35);
                CheckAndAddUSt(ustList, Ust36);
                CheckAndAddUSt(ustList, Ust37);
                CheckAndAddUSt(ustList, Ust38);
                CheckAndAddUSt(ustList, Ust39);
                CheckAndAddUSt(ustList, Ust40);
                CheckAndAddUSt(ustList, Ust41);
                CheckAndAddUSt(ustList, Ust42);
                CheckAndAddUSt(ustList, Ust43);

                //Es muss auch ein 0% Eintrag geben. D.H. falls nicht vorhanden hinzufügen
                if (ustList.Count(pX => pX.Prozent == 0) == 0)
                {
                    ustList.Insert(0, new Ust { Name = "0%", Prozent = 0 });
                }

                return ustList;
            }
        }
    
        private static Ust GenerateMwStItem(decimal? pUSt)
        {
            return new Ust{Name= string.Format("{0:p}", pUSt).Replace(",00 %", "%").Replace(",00%", "%"), Prozent = pUSt.GetValueOrDefault()};
        }

        public static int StandardUstIndex
        {
            get
            {
                if(VerrechneUst == false)
                    return 0;

                var index = UstListe.FindIndex(pX => pX.Prozent == StandardUst);
                if (index >= 0)
                    return index;

                // Fallback auf 0 
                return 0;
            }
        }

        private static void CheckAndAddUSt(System.Collections.Generic.List<Ust> pList, decimal? pUSt)
        {
            if (pUSt != null 
                && pUSt != 0 
                && pList.All(pX => pX.Prozent != pUSt))
            {
                var mwst = GenerateMwStItem(pUSt);
                pList.Add(mwst);
            }
        }

        public static string Angebottext
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.AngebottextPrefix + "-{0}/{2:yyyy}"), "Angebottext");
            }
            set
            {
                SetValue(value, "Angebottext");
                NotifyStaticPropertyChanged("Angebottext");
            }
        }

        public static string BetreffKunde
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffKunde");
            }
            set
            {
                SetValue(value, "BetreffKunde");
                NotifyStaticPropertyChanged("BetreffKunde");
            }
        }

        public static string BetreffAngebot
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffAngebot");
            }
            set
            {
                SetValue(value, "BetreffAngebot");
                NotifyStaticPropertyChanged("BetreffAngebot");
            }
        }

        public static string BetreffERechnung
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffERechnung");
            }
            set
            {
                SetValue(value, "BetreffERechnung");
                NotifyStaticPropertyChanged("BetreffERechnung");
            }
        }

        public static string ERechnungtext
        {
            get
            {
                return GetValue((string)("E-Re-{0}/{2:yyyy}"), "ERechnungtext");
            }
            set
            {
                SetValue(value, "ERechnungtext");
                NotifyStaticPropertyChanged("ERechnungtext");
            }
        }

        public static string Rechnungtext
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.RechnungtextPrefix + "-{0}/{2:yyyy}"), "Rechnungtext");
            }
            set
            {
                SetValue(value, "Rechnungtext");
                NotifyStaticPropertyChanged("Rechnungtext");
            }
        }

        public static int ERechnungnummer
        {
            get
            {
                return GetValue((int)(1), "ERechnungnummer");
            }
            set
            {
                SetValue(value, "ERechnungnummer");
                NotifyStaticPropertyChanged("ERechnungnummer");
            }
        }

        public static string ERechnungZuAbschlagKat
        {
            get
            {
                return GetValue((string)("Zu- und Abschläge"), "ERechnungZuAbschlagKat");
            }
            set
            {
                SetValue(value, "ERechnungZuAbschlagKat");
                NotifyStaticPropertyChanged("ERechnungZuAbschlagKat");
            }
        }

        public static int Rechnungnummer
        {
            get
            {
                return GetValue((int)(1), "Rechnungnummer");
            }
            set
            {
                SetValue(value, "Rechnungnummer");
                NotifyStaticPropertyChanged("Rechnungnummer");
            }
        }

        public static string BetreffRechnung
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffRechnung");
            }
            set
            {
                SetValue(value, "BetreffRechnung");
                NotifyStaticPropertyChanged("BetreffRechnung");
            }
        }

        public static string Rechnung2text
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.Rechnung2textPrefix + "-{0}/{2:yyyy}"), "Rechnung2text");
            }
            set
            {
                SetValue(value, "Rechnung2text");
                NotifyStaticPropertyChanged("Rechnung2text");
            }
        }

        public static int Rechnung2nummer
        {
            get
            {
                return GetValue((int)(1), "Rechnung2nummer");
            }
            set
            {
                SetValue(value, "Rechnung2nummer");
                NotifyStaticPropertyChanged("Rechnung2nummer");
            }
        }

        public static string BetreffRechnung2
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffRechnung2");
            }
            set
            {
                SetValue(value, "BetreffRechnung2");
                NotifyStaticPropertyChanged("BetreffRechnung2");
            }
        }

        public static string Rechnung3text
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.Rechnung3textPrefix + "-{0}/{2:yyyy}"), "Rechnung3text");
            }
            set
            {
                SetValue(value, "Rechnung3text");
                NotifyStaticPropertyChanged("Rechnung3text");
            }
        }

        public static int Rechnung3nummer
        {
            get
            {
                return GetValue((int)(1), "Rechnung3nummer");
            }
            set
            {
                SetValue(value, "Rechnung3nummer");
                NotifyStaticPropertyChanged("Rechnung3nummer");
            }
        }

        public static string BetreffRechnung3
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffRechnung3");
            }
            set
            {
                SetValue(value, "BetreffRechnung3");
                NotifyStaticPropertyChanged("BetreffRechnung3");
            }
        }

        public static string Rechnung4text
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.Rechnung4textPrefix + "-{0}/{2:yyyy}"), "Rechnung4text");
            }
            set
            {
                SetValue(value, "Rechnung4text");
                NotifyStaticPropertyChanged("Rechnung4text");
            }
        }

        public static int Rechnung4nummer
        {
            get
            {
                return GetValue((int)(1), "Rechnung4nummer");
            }
            set
            {
                SetValue(value, "Rechnung4nummer");
                NotifyStaticPropertyChanged("Rechnung4nummer");
            }
        }

        public static string BetreffRechnung4
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffRechnung4");
            }
            set
            {
                SetValue(value, "BetreffRechnung4");
                NotifyStaticPropertyChanged("BetreffRechnung4");
            }
        }

        public static string Rechnung5text
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.Rechnung5textPrefix + "-{0}/{2:yyyy}"), "Rechnung5text");
            }
            set
            {
                SetValue(value, "Rechnung5text");
                NotifyStaticPropertyChanged("Rechnung5text");
            }
        }

        public static int Rechnung5nummer
        {
            get
            {
                return GetValue((int)(1), "Rechnung5nummer");
            }
            set
            {
                SetValue(value, "Rechnung5nummer");
                NotifyStaticPropertyChanged("Rechnung5nummer");
            }
        }

        public static string BetreffRechnung5
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffRechnung5");
            }
            set
            {
                SetValue(value, "BetreffRechnung5");
                NotifyStaticPropertyChanged("BetreffRechnung5");
            }
        }

        public static string Rechnung6text
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.Rechnung6textPrefix + "-{0}/{2:yyyy}"), "Rechnung6text");
            }
            set
            {
                SetValue(value, "Rechnung6text");
                NotifyStaticPropertyChanged("Rechnung6text");
            }
        }

        public static int Rechnung6nummer
        {
            get
            {
                return GetValue((int)(1), "Rechnung6nummer");
            }
            set
            {
                SetValue(value, "Rechnung6nummer");
                NotifyStaticPropertyChanged("Rechnung6nummer");
            }
        }

        public static string BetreffRechnung6
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffRechnung6");
            }
            set
            {
                SetValue(value, "BetreffRechnung6");
                NotifyStaticPropertyChanged("BetreffRechnung6");
            }
        }

        public static string Rechnung7text
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.Rechnung7textPrefix + "-{0}/{2:yyyy}"), "Rechnung7text");
            }
            set
            {
                SetValue(value, "Rechnung7text");
                NotifyStaticPropertyChanged("Rechnung7text");
            }
        }

        public static int Rechnung7nummer
        {
            get
            {
                return GetValue((int)(1), "Rechnung7nummer");
            }
            set
            {
                SetValue(value, "Rechnung7nummer");
                NotifyStaticPropertyChanged("Rechnung7nummer");
            }
        }

        public static string BetreffRechnung7
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffRechnung7");
            }
            set
            {
                SetValue(value, "BetreffRechnung7");
                NotifyStaticPropertyChanged("BetreffRechnung7");
            }
        }

        public static string Rechnung8text
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.Rechnung8textPrefix + "-{0}/{2:yyyy}"), "Rechnung8text");
            }
            set
            {
                SetValue(value, "Rechnung8text");
                NotifyStaticPropertyChanged("Rechnung8text");
            }
        }

        public static int Rechnung8nummer
        {
            get
            {
                return GetValue((int)(1), "Rechnung8nummer");
            }
            set
            {
                SetValue(value, "Rechnung8nummer");
                NotifyStaticPropertyChanged("Rechnung8nummer");
            }
        }

        public static string BetreffRechnung8
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffRechnung8");
            }
            set
            {
                SetValue(value, "BetreffRechnung8");
                NotifyStaticPropertyChanged("BetreffRechnung8");
            }
        }

        public static string Rechnung9text
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.Rechnung9textPrefix + "-{0}/{2:yyyy}"), "Rechnung9text");
            }
            set
            {
                SetValue(value, "Rechnung9text");
                NotifyStaticPropertyChanged("Rechnung9text");
            }
        }

        public static int Rechnung9nummer
        {
            get
            {
                return GetValue((int)(1), "Rechnung9nummer");
            }
            set
            {
                SetValue(value, "Rechnung9nummer");
                NotifyStaticPropertyChanged("Rechnung9nummer");
            }
        }

        public static string BetreffRechnung9
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffRechnung9");
            }
            set
            {
                SetValue(value, "BetreffRechnung9");
                NotifyStaticPropertyChanged("BetreffRechnung9");
            }
        }

        public static string Rechnung10text
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.Rechnung10textPrefix + "-{0}/{2:yyyy}"), "Rechnung10text");
            }
            set
            {
                SetValue(value, "Rechnung10text");
                NotifyStaticPropertyChanged("Rechnung10text");
            }
        }

        public static int Rechnung10nummer
        {
            get
            {
                return GetValue((int)(1), "Rechnung10nummer");
            }
            set
            {
                SetValue(value, "Rechnung10nummer");
                NotifyStaticPropertyChanged("Rechnung10nummer");
            }
        }

        public static string BetreffRechnung10
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffRechnung10");
            }
            set
            {
                SetValue(value, "BetreffRechnung10");
                NotifyStaticPropertyChanged("BetreffRechnung10");
            }
        }

        public static int Lieferscheinnummer
        {
            get
            {
                return GetValue((int)(1), "Lieferscheinnummer");
            }
            set
            {
                SetValue(value, "Lieferscheinnummer");
                NotifyStaticPropertyChanged("Lieferscheinnummer");
            }
        }

        public static string Auftragtext
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.AuftragtextPrefix + "-{0}/{2:yyyy}"), "Auftragtext");
            }
            set
            {
                SetValue(value, "Auftragtext");
                NotifyStaticPropertyChanged("Auftragtext");
            }
        }

        public static string Lieferscheintext
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.LieferscheintextPrefix + "-{0}/{2:yyyy}"), "Lieferscheintext");
            }
            set
            {
                SetValue(value, "Lieferscheintext");
                NotifyStaticPropertyChanged("Lieferscheintext");
            }
        }

        public static string BetreffAuftrag
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffAuftrag");
            }
            set
            {
                SetValue(value, "BetreffAuftrag");
                NotifyStaticPropertyChanged("BetreffAuftrag");
            }
        }

        public static string BetreffLieferschein
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffLieferschein");
            }
            set
            {
                SetValue(value, "BetreffLieferschein");
                NotifyStaticPropertyChanged("BetreffLieferschein");
            }
        }

        public static string Gutschrifttext
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.GutschrifttextPrefix + "-{0}/{2:yyyy}"), "Gutschrifttext");
            }
            set
            {
                SetValue(value, "Gutschrifttext");
                NotifyStaticPropertyChanged("Gutschrifttext");
            }
        }

        public static int Gutschriftnummer
        {
            get
            {
                return GetValue((int)(1), "Gutschriftnummer");
            }
            set
            {
                SetValue(value, "Gutschriftnummer");
                NotifyStaticPropertyChanged("Gutschriftnummer");
            }
        }

        public static string BetreffGutschrift
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffGutschrift");
            }
            set
            {
                SetValue(value, "BetreffGutschrift");
                NotifyStaticPropertyChanged("BetreffGutschrift");
            }
        }

        public static string BetreffProdukt
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffProdukt");
            }
            set
            {
                SetValue(value, "BetreffProdukt");
                NotifyStaticPropertyChanged("BetreffProdukt");
            }
        }

        public static string BestellungNameVorlage
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.BestellungNameVorlagePrefix + "-{0}/{2:yyyy}"), "BestellungNameVorlage");
            }
            set
            {
                SetValue(value, "BestellungNameVorlage");
                NotifyStaticPropertyChanged("BestellungNameVorlage");
            }
        }

        public static int BestellungNummer
        {
            get
            {
                return GetValue((int)(1), "BestellungNummer");
            }
            set
            {
                SetValue(value, "BestellungNummer");
                NotifyStaticPropertyChanged("BestellungNummer");
            }
        }

        public static string BetreffBestellung
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffBestellung");
            }
            set
            {
                SetValue(value, "BetreffBestellung");
                NotifyStaticPropertyChanged("BetreffBestellung");
            }
        }

        public static string MahnungNameVorlage
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.MahnungNameVorlagePrefix + "-{0}/{2:yyyy}"), "MahnungNameVorlage");
            }
            set
            {
                SetValue(value, "MahnungNameVorlage");
                NotifyStaticPropertyChanged("MahnungNameVorlage");
            }
        }

        public static int MahnungNummer
        {
            get
            {
                return GetValue((int)(1), "MahnungNummer");
            }
            set
            {
                SetValue(value, "MahnungNummer");
                NotifyStaticPropertyChanged("MahnungNummer");
            }
        }

        public static string BetreffMahnung
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffMahnung");
            }
            set
            {
                SetValue(value, "BetreffMahnung");
                NotifyStaticPropertyChanged("BetreffMahnung");
            }
        }

        public static string BriefNameVorlage
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.BriefNameVorlagePrefix + "-{0}/{2:yyyy}"), "BriefNameVorlage");
            }
            set
            {
                SetValue(value, "BriefNameVorlage");
                NotifyStaticPropertyChanged("BriefNameVorlage");
            }
        }

        public static int BriefNummer
        {
            get
            {
                return GetValue((int)(1), "BriefNummer");
            }
            set
            {
                SetValue(value, "BriefNummer");
                NotifyStaticPropertyChanged("BriefNummer");
            }
        }

        public static string BetreffBrief
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffBrief");
            }
            set
            {
                SetValue(value, "BetreffBrief");
                NotifyStaticPropertyChanged("BetreffBrief");
            }
        }

        public static string WareneingangNameVorlage
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.WareneingangNameVorlagePrefix + "-{0}/{2:yyyy}"), "WareneingangNameVorlage");
            }
            set
            {
                SetValue(value, "WareneingangNameVorlage");
                NotifyStaticPropertyChanged("WareneingangNameVorlage");
            }
        }

        public static int WareneingangNummer
        {
            get
            {
                return GetValue((int)(1), "WareneingangNummer");
            }
            set
            {
                SetValue(value, "WareneingangNummer");
                NotifyStaticPropertyChanged("WareneingangNummer");
            }
        }

        public static string BetreffWareneingang
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffWareneingang");
            }
            set
            {
                SetValue(value, "BetreffWareneingang");
                NotifyStaticPropertyChanged("BetreffWareneingang");
            }
        }

        public static string OffenerAuftragNameVorlage
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.OffenerAuftragNameVorlagePrefix + "-{0}/{2:yyyy}"), "OffenerAuftragNameVorlage");
            }
            set
            {
                SetValue(value, "OffenerAuftragNameVorlage");
                NotifyStaticPropertyChanged("OffenerAuftragNameVorlage");
            }
        }

        public static int OffenerAuftragNummer
        {
            get
            {
                return GetValue((int)(1), "OffenerAuftragNummer");
            }
            set
            {
                SetValue(value, "OffenerAuftragNummer");
                NotifyStaticPropertyChanged("OffenerAuftragNummer");
            }
        }

        public static string BetreffOffenerAuftrag
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffOffenerAuftrag");
            }
            set
            {
                SetValue(value, "BetreffOffenerAuftrag");
                NotifyStaticPropertyChanged("BetreffOffenerAuftrag");
            }
        }

        public static string RegistrierkasseNameVorlage
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.RegistrierkasseNameVorlage + " {0}"), "RegistrierkasseNameVorlage");
            }
            set
            {
                SetValue(value, "RegistrierkasseNameVorlage");
                NotifyStaticPropertyChanged("RegistrierkasseNameVorlage");
            }
        }

        public static int RegistrierkasseNummer
        {
            get
            {
                return GetValue((int)(1), "RegistrierkasseNummer");
            }
            set
            {
                SetValue(value, "RegistrierkasseNummer");
                NotifyStaticPropertyChanged("RegistrierkasseNummer");
            }
        }

        public static string BetreffRegistrierkasse
        {
            get
            {
                return GetValue((string)("{0} {1}"), "BetreffRegistrierkasse");
            }
            set
            {
                SetValue(value, "BetreffRegistrierkasse");
                NotifyStaticPropertyChanged("BetreffRegistrierkasse");
            }
        }

        public static string RegKassennummer
        {
            get
            {
                return GetValue((string)("Test - Kasse: 01"), "RegKassennummer");
            }
            set
            {
                SetValue(value, "RegKassennummer");
                NotifyStaticPropertyChanged("RegKassennummer");
            }
        }

        public static int VertragsNummer
        {
            get
            {
                return GetValue((int)(1), "VertragsNummer");
            }
            set
            {
                SetValue(value, "VertragsNummer");
                NotifyStaticPropertyChanged("VertragsNummer");
            }
        }

        public static string VertragsBetreff
        {
            get
            {
                return GetValue((string)("{0} {1}"), "VertragsBetreff");
            }
            set
            {
                SetValue(value, "VertragsBetreff");
                NotifyStaticPropertyChanged("VertragsBetreff");
            }
        }

        public static string VertragsNameVorlage
        {
            get
            {
                return GetValue((string)("{0} {1}"), "VertragsNameVorlage");
            }
            set
            {
                SetValue(value, "VertragsNameVorlage");
                NotifyStaticPropertyChanged("VertragsNameVorlage");
            }
        }

        public static string FontName
        {
            get
            {
                return GetValue((string)("Segoe UI"), "FontName");
            }
            set
            {
                SetValue(value, "FontName");
                NotifyStaticPropertyChanged("FontName");
            }
        }

        public static int FontSize
        {
            get
            {
                return GetValue((int)(10), "FontSize");
            }
            set
            {
                SetValue(value, "FontSize");
                NotifyStaticPropertyChanged("FontSize");
            }
        }

        public static bool UseOnlyProduktFromLieferantget
        {
            get
            {
                return GetValue((bool)(false), "UseOnlyProduktFromLieferantget");
            }
            set
            {
                SetValue(value, "UseOnlyProduktFromLieferantget");
                NotifyStaticPropertyChanged("UseOnlyProduktFromLieferantget");
            }
        }

        public static int MaxDokumentInQuestionBox
        {
            get
            {
                return GetValue((int)(12), "MaxDokumentInQuestionBox");
            }
            set
            {
                SetValue(value, "MaxDokumentInQuestionBox");
                NotifyStaticPropertyChanged("MaxDokumentInQuestionBox");
            }
        }

        public static bool CopyRabatt
        {
            get
            {
                return GetValue((bool)(false), "CopyRabatt");
            }
            set
            {
                SetValue(value, "CopyRabatt");
                NotifyStaticPropertyChanged("CopyRabatt");
            }
        }

        public static string AnredeFrau
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.AnredeFrau + " {0} {1} {3},"), "AnredeFrau");
            }
            set
            {
                SetValue(value, "AnredeFrau");
                NotifyStaticPropertyChanged("AnredeFrau");
            }
        }

        public static string AnredeMann
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.AnredeMann + " {0} {1} {3},"), "AnredeMann");
            }
            set
            {
                SetValue(value, "AnredeMann");
                NotifyStaticPropertyChanged("AnredeMann");
            }
        }

        public static string AnredeDefault
        {
            get
            {
                return GetValue((string)(SelteFen.AppDataSettings.Localization.AppSettings.AnredeDefault), "AnredeDefault");
            }
            set
            {
                SetValue(value, "AnredeDefault");
                NotifyStaticPropertyChanged("AnredeDefault");
            }
        }

        public static string AgbPath
        {
            get
            {
                return GetValue((string)(string.Empty), "AgbPath");
            }
            set
            {
                SetValue(value, "AgbPath");
                NotifyStaticPropertyChanged("AgbPath");
            }
        }

        public static bool UseKundenKonto
        {
            get
            {
                return GetValue((bool)(false), "UseKundenKonto");
            }
            set
            {
                SetValue(value, "UseKundenKonto");
                NotifyStaticPropertyChanged("UseKundenKonto");
            }
        }

        public static bool AusgabenUseERechnung
        {
            get
            {
                return GetValue((bool)(false), "AusgabenUseERechnung");
            }
            set
            {
                SetValue(value, "AusgabenUseERechnung");
                NotifyStaticPropertyChanged("AusgabenUseERechnung");
            }
        }

        public static bool UseAutoZahlungsziel
        {
            get
            {
                return GetValue((bool)(true), "UseAutoZahlungsziel");
            }
            set
            {
                SetValue(value, "UseAutoZahlungsziel");
                NotifyStaticPropertyChanged("UseAutoZahlungsziel");
            }
        }

        public static bool UsePrivatFirmenPreise
        {
            get
            {
                return GetValue((bool)(true), "UsePrivatFirmenPreise");
            }
            set
            {
                SetValue(value, "UsePrivatFirmenPreise");
                NotifyStaticPropertyChanged("UsePrivatFirmenPreise");
            }
        }

        public static bool ShowAlternativ
        {
            get
            {
                return GetValue((bool)(true), "ShowAlternativ");
            }
            set
            {
                SetValue(value, "ShowAlternativ");
                NotifyStaticPropertyChanged("ShowAlternativ");
            }
        }

        public static bool ShowGobLock
        {
            get
            {
                return GetValue((bool)(false), "ShowGobLock");
            }
            set
            {
                SetValue(value, "ShowGobLock");
                NotifyStaticPropertyChanged("ShowGobLock");
            }
        }

        public static bool UseOnlyProduktFromLieferant
        {
            get
            {
                return GetValue((bool)(false), "UseOnlyProduktFromLieferant");
            }
            set
            {
                SetValue(value, "UseOnlyProduktFromLieferant");
                NotifyStaticPropertyChanged("UseOnlyProduktFromLieferant");
            }
        }

        public static bool ScannerMode
        {
            get
            {
                return GetValue((bool)(false), "ScannerMode");
            }
            set
            {
                SetValue(value, "ScannerMode");
                NotifyStaticPropertyChanged("ScannerMode");
            }
        }

        public static string BruttoNettoText
        {
            get
            {
                if (PreiseSindBrutto == true)
                {
                    return SelteFen.UserControls.Localization.ProduktResource.PriceBrutto;
                }

                return SelteFen.UserControls.Localization.ProduktResource.PriceNetto;
            }
        }

        public static int InputTimerDelay
        {
            get
            {
                return GetValue((int)(800), "InputTimerDelay");
            }
            set
            {
                SetValue(value, "InputTimerDelay");
                NotifyStaticPropertyChanged("InputTimerDelay");
            }
        }

        public static bool SortProduktAbsteigend
        {
            get
            {
                return GetValue((bool)(true), "SortProduktAbsteigend");
            }
            set
            {
                SetValue(value, "SortProduktAbsteigend");
                NotifyStaticPropertyChanged("SortProduktAbsteigend");
            }
        }

        public static bool SortKundenAbsteigend
        {
            get
            {
                return GetValue((bool)(true), "SortKundenAbsteigend");
            }
            set
            {
                SetValue(value, "SortKundenAbsteigend");
                NotifyStaticPropertyChanged("SortKundenAbsteigend");
            }
        }

        public static string LeistungszeitraumFormat
        {
            get
            {
                return GetValue((string)("{0} {1}"), "LeistungszeitraumFormat");
            }
            set
            {
                SetValue(value, "LeistungszeitraumFormat");
                NotifyStaticPropertyChanged("LeistungszeitraumFormat");
            }
        }

        public static string LeistungszeitraumFormatBeschreibung
        {
            get
            {
                return GetValue((string)("{0}"), "LeistungszeitraumFormatBeschreibung");
            }
            set
            {
                SetValue(value, "LeistungszeitraumFormatBeschreibung");
                NotifyStaticPropertyChanged("LeistungszeitraumFormatBeschreibung");
            }
        }

        public static int CommitRowCount
        {
            get
            {
                return GetValue((int)(1000), "CommitRowCount");
            }
            set
            {
                SetValue(value, "CommitRowCount");
                NotifyStaticPropertyChanged("CommitRowCount");
            }
        }

        public static bool StartedFirstTime
        {
            get
            {
                return GetValue((bool)(false), "StartedFirstTime");
            }
            set
            {
                SetValue(value, "StartedFirstTime");
                NotifyStaticPropertyChanged("StartedFirstTime");
            }
        }
    }
}
