/*
 * Writes one advanced custom field on an existing document, given as a string, and saves the
 * document. The public method finds the document by Id and uses typDokumentu to choose one of six
 * document collections. It checks that the type supports and has advanced custom fields, opens the
 * document for editing and gets a field accessor over the edited data. It then looks up the field
 * definition by name and passes the work to the private method, which turns the string into the
 * field's value. The document is saved only when that step succeeds. Exceptions are swallowed at
 * each level and reported only as a false result.
 */
using InsERT.Moria.Sfera;

using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.PolaWlasne2;
using InsERT.Moria.Dokumenty.Logistyka;

namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {
        /// <summary>
        /// Returns true only when the document exists, the field is written and Zapisz reports
        /// success. Every other path gives false, including an exception or a typDokumentu value
        /// that matches none of the six blocks.
        /// </summary>
        public static bool UstawZaawansowanePoleWlasneDokumenty(int id_dokumentu, string nazwa_pw, string wartosc, TypDokumentuNexo typDokumentu)
        {
            bool sukces = false;
            string sprawdz_pw;

            try
            {
                if (CzySferaUruchomiona())
                {
					// Loads the whole document collection and filters it in memory. This record is
					// used only to confirm the Id exists and to supply it to the type-specific
					// lookups below.
					var dokumenty = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList();
					Dokument dok = dokumenty.Where(x => x.Id == id_dokumentu).FirstOrDefault();
					if (dok != default(Dokument))
					{
						// Fetched once and used by whichever block matches typDokumentu.
						IZaawansowanePolaWlasne zaawansowanePolaWlasne = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();

						if (typDokumentu == TypDokumentuNexo.DokumentDS)
						{
							// Looks up the same Id again, this time in the IDokumentySprzedazy
							// collection, because editing and field access go through that
							// collection's own objects.
							var dokumentDS = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Dane.Wszystkie().Where(x => x.Id == dok.Id).FirstOrDefault();
							// PosiadaZaawansowanePolaWlasne is asked only when the type supports
							// advanced fields. Both answers must be true before any edit object is
							// opened.
							bool sprawdzObslugiwane = zaawansowanePolaWlasne.ObslugujeZaawansowanePolaWlasne(typeof(DokumentDS));
							bool sprawdzPosiadane = false;

                            if (sprawdzObslugiwane)
                            {
							  sprawdzPosiadane = zaawansowanePolaWlasne.PosiadaZaawansowanePolaWlasne(typeof(DokumentDS));
						    }
							if (sprawdzObslugiwane && sprawdzPosiadane)
							{
								// The edit object from Znajdz is disposed when this block ends,
								// after Zapisz if it ran.
								using (var dokumentDSEdycja = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Znajdz(dokumentDS))
								{
									// The accessor wraps the edited data, so values written
									// through it land in dokumentDSEdycja and are persisted by its
									// Zapisz.
									IPolaWlasneAdv2Accessor asopw2 = AccessorPolWlasnychDokumentDS(dokumentDSEdycja.Dane, out sprawdz_pw);
									// When no field named nazwa_pw is defined for DokumentDS,
									// nothing is written and sukces stays false.
									if (zaawansowanePolaWlasne.SprobujPobracZaawansowanePoleWlasne<DokumentDS>(nazwa_pw, out IZaawansowanePoleWlasne sprawdz))
									{
										// Zapisz runs only after a successful conversion, and its
										// own return value becomes the method's result.
										if (UstawZaawansowanePoleWlasne(nazwa_pw, wartosc, sprawdz, asopw2))
											sukces = dokumentDSEdycja.Zapisz();
									}
								}
							}
						}
						// Same steps for DokumentWZ through IWydaniaZewnetrzne. The blocks are
						// separate ifs, but each tests a different enum value, so at most one
						// runs.
						if (typDokumentu == TypDokumentuNexo.DokumentWZ)
						{
							var dokumentWZ = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Dane.Wszystkie().Where(x => x.Id == dok.Id).FirstOrDefault();
							bool sprawdzObslugiwane = zaawansowanePolaWlasne.ObslugujeZaawansowanePolaWlasne(typeof(DokumentWZ));
							bool sprawdzPosiadane = false;

                            if (sprawdzObslugiwane)
                            {
							  sprawdzPosiadane = zaawansowanePolaWlasne.PosiadaZaawansowanePolaWlasne(typeof(DokumentWZ));
						    }
							if (sprawdzObslugiwane && sprawdzPosiadane)
							{
								using (var dokumentWZEdycja = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Znajdz(dokumentWZ))
								{
									IPolaWlasneAdv2Accessor asopw2 = AccessorPolWlasnychDokumentWZ(dokumentWZEdycja.Dane, out sprawdz_pw);
									if (zaawansowanePolaWlasne.SprobujPobracZaawansowanePoleWlasne<DokumentWZ>(nazwa_pw, out IZaawansowanePoleWlasne sprawdz))
									{
										if (UstawZaawansowanePoleWlasne(nazwa_pw, wartosc, sprawdz, asopw2))
											sukces = dokumentWZEdycja.Zapisz();
									}
								}
							}
						}
						// Same steps for DokumentPZ through IPrzyjeciaZewnetrzne.
						if (typDokumentu == TypDokumentuNexo.DokumentPZ)
						{
							var dokumentPZ = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Dane.Wszystkie().Where(x => x.Id == dok.Id).FirstOrDefault();
							bool sprawdzObslugiwane = zaawansowanePolaWlasne.ObslugujeZaawansowanePolaWlasne(typeof(DokumentPZ));
							bool sprawdzPosiadane = false;

                            if (sprawdzObslugiwane)
                            {
							  sprawdzPosiadane = zaawansowanePolaWlasne.PosiadaZaawansowanePolaWlasne(typeof(DokumentPZ));
						    }
							if (sprawdzObslugiwane && sprawdzPosiadane)
							{
								using (var dokumentPZEdycja = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Znajdz(dokumentPZ))
								{
									IPolaWlasneAdv2Accessor asopw2 = AccessorPolWlasnychDokumentPZ(dokumentPZEdycja.Dane, out sprawdz_pw);
									if (zaawansowanePolaWlasne.SprobujPobracZaawansowanePoleWlasne<DokumentPZ>(nazwa_pw, out IZaawansowanePoleWlasne sprawdz))
									{
										if (UstawZaawansowanePoleWlasne(nazwa_pw, wartosc, sprawdz, asopw2))
											sukces = dokumentPZEdycja.Zapisz();
									}
								}
							}
						}
						// Same steps for DokumentDZ through IDokumentyZakupu.
						if (typDokumentu == TypDokumentuNexo.DokumentDZ)
						{
							var dokumentDZ = Sfera.PodajObiektTypu<IDokumentyZakupu>().Dane.Wszystkie().Where(x => x.Id == dok.Id).FirstOrDefault();
							bool sprawdzObslugiwane = zaawansowanePolaWlasne.ObslugujeZaawansowanePolaWlasne(typeof(DokumentDZ));
							bool sprawdzPosiadane = false;

                            if (sprawdzObslugiwane)
                            {
							  sprawdzPosiadane = zaawansowanePolaWlasne.PosiadaZaawansowanePolaWlasne(typeof(DokumentDZ));
						    }
							if (sprawdzObslugiwane && sprawdzPosiadane)
							{
								using (var dokumentDZEdycja = Sfera.PodajObiektTypu<IDokumentyZakupu>().Znajdz(dokumentDZ))
								{
									IPolaWlasneAdv2Accessor asopw2 = AccessorPolWlasnychDokumentDZ(dokumentDZEdycja.Dane, out sprawdz_pw);

									if (zaawansowanePolaWlasne.SprobujPobracZaawansowanePoleWlasne<DokumentDZ>(nazwa_pw, out IZaawansowanePoleWlasne sprawdz))
									{
										if (UstawZaawansowanePoleWlasne(nazwa_pw, wartosc, sprawdz, asopw2))
											sukces = dokumentDZEdycja.Zapisz();
									}
								}
							}
						}
						// Same steps for DokumentZK through IZamowieniaOdKlientow.
						if (typDokumentu == TypDokumentuNexo.DokumentZK)
						{
							var dokumentZK = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Dane.Wszystkie()
								.Where(x => x.Id == dok.Id).FirstOrDefault();
							bool sprawdzObslugiwane = zaawansowanePolaWlasne.ObslugujeZaawansowanePolaWlasne(typeof(DokumentZK));
							bool sprawdzPosiadane = false;

                            if (sprawdzObslugiwane)
                            {
							  sprawdzPosiadane = zaawansowanePolaWlasne.PosiadaZaawansowanePolaWlasne(typeof(DokumentZK));
						    }
							if (sprawdzObslugiwane && sprawdzPosiadane)
							{
								using (var dokumentZKEdycja = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Znajdz(dokumentZK))
								{
									IPolaWlasneAdv2Accessor asopw2 = AccessorPolWlasnychDokumentZK(dokumentZKEdycja.Dane, out sprawdz_pw);
									if (zaawansowanePolaWlasne.SprobujPobracZaawansowanePoleWlasne<DokumentZK>(nazwa_pw, out IZaawansowanePoleWlasne sprawdz))
									{
										if (UstawZaawansowanePoleWlasne(nazwa_pw, wartosc, sprawdz, asopw2))
											sukces = dokumentZKEdycja.Zapisz();
									}
								}
							}
						}
						// Same steps for DokumentZD through IZamowieniaDoDostawcow.
						if (typDokumentu == TypDokumentuNexo.DokumentZD)
						{
							var dokumentZD = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Dane.Wszystkie().Where(x => x.Id == dok.Id).FirstOrDefault();
							bool sprawdzObslugiwane = zaawansowanePolaWlasne.ObslugujeZaawansowanePolaWlasne(typeof(DokumentZD));
							bool sprawdzPosiadane = false;

                            if (sprawdzObslugiwane)
                            {
							  sprawdzPosiadane = zaawansowanePolaWlasne.PosiadaZaawansowanePolaWlasne(typeof(DokumentZD));
						    }
							if (sprawdzObslugiwane && sprawdzPosiadane)
							{
								using (var dokumentZDEdycja = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Znajdz(dokumentZD))
								{
									IPolaWlasneAdv2Accessor asopw2 = AccessorPolWlasnychDokumentZD(dokumentZDEdycja.Dane, out sprawdz_pw);
									if (zaawansowanePolaWlasne.SprobujPobracZaawansowanePoleWlasne<DokumentZD>(nazwa_pw, out IZaawansowanePoleWlasne sprawdz))
									{
										if (UstawZaawansowanePoleWlasne(nazwa_pw, wartosc, sprawdz, asopw2))
											sukces = dokumentZDEdycja.Zapisz();
									}
								}
							}
						}
					}
                }
			}
			catch
            {
            }

			// False here also covers a stopped Sfera and an Id not found in the collection.
			return sukces;
		}

        /// <summary>
        /// Chooses how to convert wartosc from the field definition. Dictionary references are
        /// tested first, by dictionary kind; only fields that reference no dictionary reach the
        /// scalar-type branches. The method returns true once a value has been passed to the
        /// accessor. It does not save; the caller saves the document.
        /// </summary>
        private static bool UstawZaawansowanePoleWlasne(string nazwa_pw, string wartosc, IZaawansowanePoleWlasne sprawdz, IPolaWlasneAdv2Accessor asoPW2Accessor)
        {
            bool sukces = false;

            try
            {
				//Dodawanie wartosci do slownika systemowego
				if (sprawdz.JestReferencjaDoSlownika &&
					sprawdz.RodzajSlownika == RodzajSlownikowegoZrodlaDanych.SlownikSystemowy)
				{
					// A system dictionary field is tried as warehouses, then currencies, then bank
					// accounts. Each later attempt runs only while sukces is false. For example, a
					// wartosc that matches no warehouse makes First throw. That exception is
					// swallowed, and the currency list is searched next.
					try
					{
						List<Magazyn> magazyny = asoPW2Accessor.PobierzWartosciTypuSlownikSystemowyMagazynow(nazwa_pw).ToList();
						// Matches the warehouse by name or symbol, ignoring case. When nothing
						// matches, First throws, so nothing is written and sukces stays false.
						int idMagazynu = magazyny.Where(x => x.Nazwa.ToLower() == wartosc.ToLower() || x.Symbol.ToLower() == wartosc.ToLower()).Select(x => x.Id).First();
						asoPW2Accessor.UstawWartoscTypuSlownikSystemowyMagazynow(nazwa_pw, idMagazynu);
						sukces = true;
					}
					catch
                    {
                    }
					try
                    {
						if (!sukces)
						{
							List<Waluta> waluty = asoPW2Accessor.PobierzWartosciTypuSlownikSystemowyWalut(nazwa_pw).ToList();
							// Currencies match on Symbol or Nazwa, ignoring case, and are stored
							// by their Guid Id.
							Guid idWaluty = waluty.Where(x => x.Symbol.ToLower() == wartosc.ToLower() || x.Nazwa.ToLower() == wartosc.ToLower()).Select(x => x.Id).First();
							asoPW2Accessor.UstawWartoscTypuSlownikSystemowyWalut(nazwa_pw, idWaluty);
							sukces = true;
						}
					}
					catch
					{
					}
					try
					{
						if (!sukces)
						{
							List<RachunekBankowy> rachunki_bankowe = asoPW2Accessor.PobierzWartosciTypuSlownikSystemowyRachunkowBankowych(nazwa_pw).ToList();
							// Bank accounts match on Opis or Nazwa, ignoring case. If this last
							// attempt also fails, the result stays false.
							int id_rachunku_bankowego = rachunki_bankowe.Where(x => x.Opis.ToLower() == wartosc.ToLower() || x.Nazwa.ToLower() == wartosc.ToLower()).Select(x => x.Id).First();
							asoPW2Accessor.UstawWartoscTypuSlownikSystemowyRachunkowBankowych(nazwa_pw, id_rachunku_bankowego);
							sukces = true;
						}
					}
					catch
					{
					}
				}
				// Wlasny slownik systemowy
				else if (sprawdz.JestReferencjaDoSlownika &&
					sprawdz.RodzajSlownika == RodzajSlownikowegoZrodlaDanych.WlasnySlownikSystemowy)
				{
					try
					{
						// Entries are matched on their Wartosc text, ignoring case, and the field
						// stores the matching entry's Klucz rather than the text.
						List<ElementSlownikowegoZrodlaDanych<int>> typySlownikWlasny = asoPW2Accessor.PobierzWartosciTypuSlownikWlasny(nazwa_pw, true).ToList();
						int klucz = typySlownikWlasny.Where(x => x.Wartosc.ToLower() == wartosc.ToLower()).Select(x => x.Klucz).First();
						asoPW2Accessor.UstawWartoscTypuSlownikWlasny(nazwa_pw, klucz);
						sukces = true;
					}
					catch { }
				}
				//Slownik wlasny SQL
				else if (sprawdz.JestReferencjaDoSlownika &&
					sprawdz.RodzajSlownika == RodzajSlownikowegoZrodlaDanych.WlasnySlownikSqlOpartyNaGuid)
				{
					try
					{
						if (!sukces)
						{
							List<ElementSlownikowegoZrodlaDanych<Guid>> typySlownikWlasnyGuid = asoPW2Accessor.PobierzWartosciTypuSlownikWlasnySqlByGuid(nazwa_pw, true).ToList();
							// Value comparison ignores case. When nothing matches, First throws and
							// the int keys are tried.
							Guid kluczGuid = typySlownikWlasnyGuid.Where(x => x.Wartosc.ToLower() == wartosc.ToLower()).Select(x => x.Klucz).First();
							asoPW2Accessor.UstawWartoscTypuSlownikWlasnySqlByGuid(nazwa_pw, kluczGuid);
							sukces = true;
						}
					}
					catch { }
					// Fallback for SQL dictionaries keyed by int, reached only when the Guid
					// lookup failed or found nothing.
					try
					{
						if (!sukces)
						{
							List<ElementSlownikowegoZrodlaDanych<int>> typySlownikWlasnyInt = asoPW2Accessor.PobierzWartosciTypuSlownikWlasnySqlByInt(nazwa_pw, true).ToList();
							int kluczInt = typySlownikWlasnyInt.Where(x => x.Wartosc.ToLower() == wartosc.ToLower()).Select(x => x.Klucz).First();
							asoPW2Accessor.UstawWartoscTypuSlownikWlasnySqlByInt(nazwa_pw, kluczInt);
							sukces = true;
						}
					}
					catch { }
				}
				//Dodawanie wartosci do tekstu, tekstu dluzego lub pola adresu
				else if (sprawdz.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.Tekst ||
					sprawdz.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.TekstDlugi ||
					sprawdz.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.PoleAdresu)
				{
					// Text, long text and address fields take the string unchanged, with no
					// parsing, so these branches cannot fail on format.
					asoPW2Accessor.UstawWartoscTypuTekst(nazwa_pw, wartosc);
					sukces = true;
				}
				//Dodawanie wartosci do liczby rzeczywistej
				else if (sprawdz.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.LiczbaRzeczywista)
				{
					// Commas become dots before parsing with the invariant culture, so "12,5" and
					// "12.5" are both read as 12.5 whatever the current culture. A string that
					// cannot be parsed throws and the result is false.
					asoPW2Accessor.UstawWartoscTypuLiczbaRzeczywista(nazwa_pw, Convert.ToDecimal(wartosc.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture));
					sukces = true;
				}
				else if (sprawdz.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.LiczbaCalkowita)
				{
					// Convert.ToInt32 uses the current culture. A value such as "12.5", or one
					// outside the int range, throws, and the outer catch returns false.
					asoPW2Accessor.UstawWartoscTypuLiczbaCalkowita(nazwa_pw, Convert.ToInt32(wartosc));
					sukces = true;
				}
				else if (sprawdz.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.Data)
				{
					// Convert.ToDateTime parses with the current culture, so the same date string
					// can be read differently on machines with different settings. An unparsable
					// string gives false.
					asoPW2Accessor.UstawWartoscTypuData(nazwa_pw, Convert.ToDateTime(wartosc));
					sukces = true;
				}
				else if (sprawdz.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.Logiczne)
				{
					// The string is turned into a bool by ZamienStringNaBool before it is written.
					asoPW2Accessor.UstawWartoscTypuLogicznego(nazwa_pw, ZamienStringNaBool(wartosc));
					sukces = true;
				}
			}
            catch
            {
            }

            // A field whose kind fits none of the branches leaves sukces false without touching
            // the accessor.
            return sukces;
        }
	}
}
