/*
 * Reads and updates product records in the Sfera session of the InsERT nexo library. It covers the
 * eight numbered user fields, feature and group names, base price lists, and the
 * Naglowek_Zmieniono change timestamp. The field-based methods turn a field number 1 to 8 into the
 * matching PolaWlasne.PoleWlasneN property through a switch. Every method depends on the shared
 * static Sfera being started. Only the feature and group readers check for that; the others fail
 * with a NullReferenceException when it is null. The two timestamp methods skip the object model
 * and run SQL directly on a connection from IDbConnectionFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.ModelDanych;
using InsERT.Mox.DatabaseAccess;
using System.Data.Common;

using InsERT;
using InsERT.Mox;
using InsERT.Moria.Narzedzia;
using InsERT.Moria.Sfera;

namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {
        #region Towary
        #region PoleWlasne
        /// <summary>
        /// Funkcja wykonuje zapis wartości w polu Własnym
        /// </summary>
        public static int Towary_DodajWartoscPwTowaru(int idAsortymentu, int numerPW, string wartosc)
        {
            // The whole product set is filtered by Id. A missing product returns -1 before
            // anything is opened. Znajdz then gives back the editable business object for the
            // matched record, which the field assignment and Zapisz work on.
            var asortymentyDane = Sfera.PodajObiektTypu<IAsortymenty>();
            var obj = asortymentyDane.Dane.Wszystkie().Where(a => a.Id == idAsortymentu).FirstOrDefault();
            if (obj == null) return -1;
            var asortyment = asortymentyDane.Znajdz(obj);
            // A numerPW outside 1 to 8 changes no field, but the object is still saved. On success
            // the method then returns that same number, so 9 comes back as 9 and not as -1.
            switch (numerPW)
            {
                case 1: asortyment.Dane.PolaWlasne.PoleWlasne1 = wartosc; break;
                case 2: asortyment.Dane.PolaWlasne.PoleWlasne2 = wartosc; break;
                case 3: asortyment.Dane.PolaWlasne.PoleWlasne3 = wartosc; break;
                case 4: asortyment.Dane.PolaWlasne.PoleWlasne4 = wartosc; break;
                case 5: asortyment.Dane.PolaWlasne.PoleWlasne5 = wartosc; break;
                case 6: asortyment.Dane.PolaWlasne.PoleWlasne6 = wartosc; break;
                case 7: asortyment.Dane.PolaWlasne.PoleWlasne7 = wartosc; break;
                case 8: asortyment.Dane.PolaWlasne.PoleWlasne8 = wartosc; break;
            }
            // Save errors are appended to errory_DodawaniaProduktow, one block per failure. The
            // object is disposed on both paths.
            if (!asortyment.Zapisz())
            {
                asortyment.WypiszBledy();
                errory_DodawaniaProduktow += Rozszerzenia.getBledy() + "\n";
                asortyment.Dispose();
                return -1;
            }
            asortyment.Dispose();
            // On success the caller gets back the field number it passed in, so -1 is the only
            // failure signal.
            return numerPW;
        }
        #endregion
        #region Pobieranie Cech i Grup
        /// <summary>
        /// Funkcja pobiera nazwy cech Towarów, dostępne w Nexo
        /// </summary>
        public static List<subCecha> Towary_PobierzNazwyCech()
        {
            // An empty result list means Sfera is running but holds no features. A stopped Sfera
            // throws instead.
            List<subCecha> cechy = new List<subCecha>();
            if (Sfera != null)
            {
                var cechyDane = Sfera.PodajObiektTypu<ICechyAsortymentu>();
                var cechyTowaru = cechyDane.Dane.Wszystkie();
                foreach (var ct in cechyTowaru)
                {
                    cechy.Add(new subCecha(ct.Id, ct.Nazwa));
                }
                return cechy;
            }
            else throw new Exception("Nie można pobrać Cech, ponieważ Sfera nie jest uruchomiona");

        }
        /// <summary>
        /// Funkcja pobiera nazwy Grup Towarów, dostępnych w Nexo
        /// </summary>
        public static List<subGrupa> Towary_PobierzNazwyGrup()
        {
            // This works like the feature reader but reads IGrupyAsortymentu, turning each group's
            // Id and Nazwa into a subGrupa.
            List<subGrupa> grupy = new List<subGrupa>();
            if (Sfera != null)
            {
                var grupyDane = Sfera.PodajObiektTypu<IGrupyAsortymentu>();
                var grTw = grupyDane.Dane.Wszystkie();
                foreach (var gt in grTw)
                {
                    grupy.Add(new subGrupa(gt.Id, gt.Nazwa));
                }
                return grupy;
            }
            else throw new Exception("Nie można pobrać Cech, ponieważ Sfera nie jest uruchomiona");

        }
        #endregion

        #region PW
        /// <summary>
        /// Funkcja pobiera nazwy PW dla Towarów
        /// </summary>
        public static List<String> Towary_PobierzNazwyPW()
        {
            // There is no Sfera null check here. The names come in the order
            // PobierzProstePolaWlasne returns them for the Asortyment type.
            InsERT.Moria.PolaWlasne.IPolaWlasne polaWlasneMgr = Sfera.PodajObiektTypu<InsERT.Moria.PolaWlasne.IPolaWlasne>();
            var polaWlasneAsortymenty = polaWlasneMgr.PobierzProstePolaWlasne<Asortyment>();
            var listaPW = polaWlasneAsortymenty.Select(pw => pw.NazwaPola).ToList();
            return listaPW;
        }
        /// <summary>
        /// Builds one subPW per product whose chosen field is non-null, with ID set to the field
        /// number and Nazwa to the stored text. Whether Distinct collapses repeated texts depends
        /// on how subPW defines equality. Any numerPW outside 1 to 8 hits the default branch and
        /// returns the empty list.
        /// </summary>
        public static List<subPW> Towary_PobierzWszystkieWartosciDlaPW(int numerPW)
        {
            var asortymentDane = Sfera.PodajObiektTypu<IAsortymenty>();
            List<subPW> listaTw = new List<subPW>();
            switch (numerPW)
            {
                case 1: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne1 != null).Select(tw => new subPW() { ID = 1, Nazwa = tw.PolaWlasne.PoleWlasne1 }).Distinct().ToList(); break;
                case 2: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne2 != null).Select(tw => new subPW() { ID = 2, Nazwa = tw.PolaWlasne.PoleWlasne2 }).Distinct().ToList(); break;
                case 3: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne3 != null).Select(tw => new subPW() { ID = 3, Nazwa = tw.PolaWlasne.PoleWlasne3 }).Distinct().ToList(); break;
                case 4: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne4 != null).Select(tw => new subPW() { ID = 4, Nazwa = tw.PolaWlasne.PoleWlasne4 }).Distinct().ToList(); break;
                case 5: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne5 != null).Select(tw => new subPW() { ID = 5, Nazwa = tw.PolaWlasne.PoleWlasne5 }).Distinct().ToList(); break;
                case 6: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne6 != null).Select(tw => new subPW() { ID = 6, Nazwa = tw.PolaWlasne.PoleWlasne6 }).Distinct().ToList(); break;
                case 7: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne7 != null).Select(tw => new subPW() { ID = 7, Nazwa = tw.PolaWlasne.PoleWlasne7 }).Distinct().ToList(); break;
                case 8: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne8 != null).Select(tw => new subPW() { ID = 8, Nazwa = tw.PolaWlasne.PoleWlasne8 }).Distinct().ToList(); break;
                default: break;

            }

            return listaTw;
        }
        /// <summary>
        /// Returns the Ids of products whose field nrPW equals wartoscPW exactly. An unknown nrPW
        /// leaves the match list empty.
        /// </summary>
        public static List<int> Towary_PobierzTowaryZPW(int nrPW, string wartoscPW, List<int> listaPrzeslana = null)
        {
            var asortymentDane = Sfera.PodajObiektTypu<IAsortymenty>();
            List<int> listaTw = new List<int>();
            switch (nrPW)
            {
                case 1: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne1 == wartoscPW).Select(tw => tw.Id).ToList(); break;
                case 2: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne2 == wartoscPW).Select(tw => tw.Id).ToList(); break;
                case 3: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne3 == wartoscPW).Select(tw => tw.Id).ToList(); break;
                case 4: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne4 == wartoscPW).Select(tw => tw.Id).ToList(); break;
                case 5: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne5 == wartoscPW).Select(tw => tw.Id).ToList(); break;
                case 6: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne6 == wartoscPW).Select(tw => tw.Id).ToList(); break;
                case 7: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne7 == wartoscPW).Select(tw => tw.Id).ToList(); break;
                case 8: listaTw = asortymentDane.Dane.Wszystkie().Where(tw => tw.PolaWlasne.PoleWlasne8 == wartoscPW).Select(tw => tw.Id).ToList(); break;
                default: break;

            }
            // When a list is passed in, the result keeps that list's order and duplicates and
            // drops Ids that did not match. For example, passed [5,3,5] with matches [3,5,7] gives
            // [5,3,5]. If nrPW was unknown, the result is then empty.
            if (listaPrzeslana != null)
            {
                // Contains on a List is a linear scan, so the cost grows with the product of both
                // list lengths.
                listaTw = listaPrzeslana.Where(lp => listaTw.Contains(lp)).ToList();
            }
            return listaTw;
        }
        #endregion
        #region Pozostałe
        /// <summary>
        /// Only price lists flagged Bazowy are returned, mapped from Id and Tytul.
        /// </summary>
        public static List<subNexoPoziomCenowy> Towary_PobierzNazwyCen()
        {
            var dane = Sfera.PodajObiektTypu<InsERT.Moria.CennikiICeny.ICenniki>();
            var lista = dane.Dane.Wszystkie().Where(c => c.Bazowy == true).Select(c => new subNexoPoziomCenowy() { ID = c.Id, Nazwa = c.Tytul }).ToList();
            // A fixed entry with ID 999 and the name "Ewidencyjna" is always appended after the
            // database entries.
            lista.Add(new subNexoPoziomCenowy() { ID = 999, Nazwa = "Ewidencyjna" });
            return lista;
        }
        /// <summary>
        /// DateTime.Now is the fallback value, and it survives whenever the query throws.
        /// </summary>
        public static DateTime Towary_NajstarszaDataModyfikacji(List<int> idiki)
        {
            DateTime nowaData = DateTime.Now;
            var _dbFactory = Sfera.PodajObiektTypu<IDbConnectionFactory>();
            using (var conn = _dbFactory.CreateConnection(DbConnectionFlags.SkipTransaction | DbConnectionFlags.CreateOnlyOne))
            {
                // The Ids are joined into an IN clause, so [4,9] becomes "IN (4,9)". An empty list
                // produces "IN ()". If the database rejects that, the catch below prints the
                // message and DateTime.Now is returned.
                var text = $"SELECT Naglowek_Zmieniono FROM ModelDanychContainer.Asortymenty WHERE ID IN ({String.Join(",", idiki)}) ORDER BY Naglowek_Zmieniono DESC;";
                try
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = text;
                        // The connection is opened only after the command exists. The outer using
                        // closes it even when the catch runs.
                        conn.Open();
                        using (var reader = cmd.ExecuteReader())
                        {
                            // The rows are sorted descending, so the single Read picks the most
                            // recent Naglowek_Zmieniono among the given Ids. No matching rows
                            // switches the result to the shared NajstarszaData value.
                            if (reader.HasRows)
                            {
                                if (reader.Read())
                                {
                                    // A direct cast, so a database NULL in this column throws
                                    // InvalidCastException, which the catch absorbs and
                                    // DateTime.Now is returned.
                                    nowaData = (DateTime)reader[0];
                                }
                            }
                            else
                            {
                                nowaData = NajstarszaData;
                            }

                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors are only written to the console and never rethrown, so callers cannot
                    // tell a failed query from a real result.
                    Console.WriteLine("Wystapił błąd:\n{0}", e.Message);
                }
            }
            return nowaData;
        }
        /// <summary>
        /// This works like the list version for a single Id. The ORDER BY only matters if the Id
        /// matches more than one row.
        /// </summary>
        public static DateTime Towary_NajstarszaDataModyfikacji(int idAsortymentu)
        {
            DateTime nowaData = DateTime.Now;
            var _dbFactory = Sfera.PodajObiektTypu<IDbConnectionFactory>();
            using (var conn = _dbFactory.CreateConnection(DbConnectionFlags.SkipTransaction | DbConnectionFlags.CreateOnlyOne))
            {
                var text = $"SELECT Naglowek_Zmieniono FROM ModelDanychContainer.Asortymenty WHERE ID = {idAsortymentu.ToString()} ORDER BY Naglowek_Zmieniono DESC;";
                try
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = text;
                        conn.Open();
                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                if (reader.Read())
                                {
                                    // Here the value goes through ToString and DateTime.Parse, not
                                    // a cast. A NULL becomes an empty string, which fails to parse
                                    // and lands in the catch. The round trip relies on the current
                                    // culture's date format.
                                    nowaData = DateTime.Parse( reader[0].ToString());
                                }
                            }
                            else
                            {
                                // An Id with no product row returns NajstarszaData, not
                                // DateTime.Now.
                                nowaData = NajstarszaData;
                            }

                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Wystąpił błąd:\n{0}", e.Message);
                }
            }
            return nowaData;
        }
        #endregion
        #endregion

    }
}
