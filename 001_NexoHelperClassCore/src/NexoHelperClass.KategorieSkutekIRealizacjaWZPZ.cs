/*
 * Changes documents in the nexo database through the shared Sfera member. It can set a category on
 * a sales or purchase document, set a status on WZ, PZ, DS or DZ documents, and create a sales or
 * purchase document from a WZ or PZ. Each method first finds the stored record by id. It then
 * opens that record with Znajdz, or creates a new document, inside a using block, changes it and
 * returns the bool from Zapisz. Empty catch blocks swallow exceptions, so one thrown before Zapisz
 * returns gives false.
 */
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using System.Linq;
using InsERT.Moria.Dokumenty.Logistyka;



namespace NexoHelperClass.Core
{
public static partial class NexoHelperClass
{
		/// <summary>
		/// Assigns a category to a sales document. It returns false if the document or category id
		/// is not found, or if the save fails.
		/// </summary>
		public static bool UstawKategorieDoDokumentuSprzedazy(int id_dokumentu, int id_kategorii)
		{

			bool zwrot = false;

			try
			{
					// Wszystkie().ToList() loads every Dokument row into memory before filtering
					// by Id, so the filter runs in-process rather than in the query. This lookup
					// only checks that the id exists.
					InsERT.Moria.ModelDanych.Dokument doc = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();

					if (doc != null)
					{
						KategoriaDokumentu kategoria = Sfera.PodajObiektTypu<IKategorieDokumentow>().Dane.Wszystkie().ToList().Where(x => x.Id == id_kategorii).FirstOrDefault();
						if (kategoria != null)
						{
							// Fetches the same record again as a DokumentDS so that Znajdz can
							// open it as an editable sales business object.
							InsERT.Moria.ModelDanych.DokumentDS doc_ds = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Dane.Wszystkie(x => x.Id == doc.Id).FirstOrDefault();

							// The using block disposes the opened business object after the save,
							// whether or not the save succeeded.
							using (IDokumentSprzedazy dok = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Znajdz(doc_ds))
							{
								dok.Dane.KategoriaDokumentu = kategoria;
								// The result is whatever Zapisz returns, so a rejected save yields
								// false.
								zwrot = dok.Zapisz();
							}



						}
					}


			}
			catch
			{

			}
			return zwrot;

		}


		/// <summary>
		/// Does the same as the sales variant above, but reads DokumentDZ and saves through
		/// IDokumentyZakupu.
		/// </summary>
		public static bool UstawKategorieDoDokumentuZakupu(int id_dokumentu, int id_kategorii)
		{

			bool zwrot = false;

			try
			{
				InsERT.Moria.ModelDanych.Dokument doc = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();

				if (doc != null)
				{
					KategoriaDokumentu kategoria = Sfera.PodajObiektTypu<IKategorieDokumentow>().Dane.Wszystkie().ToList().Where(x => x.Id == id_kategorii).FirstOrDefault();
					if (kategoria != null)
					{
						// Fetches the generic record again as a purchase document (DokumentDZ) so
						// it can be opened for editing.
						InsERT.Moria.ModelDanych.DokumentDZ doc_dz = Sfera.PodajObiektTypu<IDokumentyZakupu>().Dane.Wszystkie(x => x.Id == doc.Id).FirstOrDefault();

						using (IDokumentZakupu dz = Sfera.PodajObiektTypu<IDokumentyZakupu>().Znajdz(doc_dz))
						{

							dz.Dane.KategoriaDokumentu = kategoria;
							zwrot = dz.Zapisz();
						}




					}
				}


			}
			catch
			{

			}
			return zwrot;

		}

		/// <summary>
		/// Picks a default status by document kind: WZ gets Rozchod_RezerwowaneDostawy, PZ gets
		/// Przychod_PrzyjetyTowar, DS gets Sprzedaz_WydanoWykonano and DZ gets
		/// Zakup_PrzyjetoOdebrano. Any other TypDokumentuNexo value changes nothing and returns
		/// false.
		/// </summary>
		public static bool WywolajSkutekMagazynowyDokumentu(int id_dokumentu, TypDokumentuNexo rodzaj_dokumentu)
		{
			bool zwrot = false;
			try 
			{
				if (rodzaj_dokumentu == TypDokumentuNexo.DokumentWZ)
				{
					// This branch queries IWydaniaZewnetrzne directly by id, with no prior ToList
					// over all documents.
					DokumentWZ doc = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Dane.Wszystkie(x => x.Id == id_dokumentu).FirstOrDefault();
					if (doc != null)
					{
						using (IWydanieZewnetrzne dok = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Znajdz(doc))
						{
							// The status objects come from the default status set of
							// IStatusyDokumentow and are read once per call.
							IStatusyDokumentowDaneDomyslne def_stat = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;

							dok.Dane.StatusDokumentu = def_stat.Rozchod_RezerwowaneDostawy;
							zwrot = dok.Zapisz();
							if (!zwrot)
							{ 
							   // When the save fails, WypiszBledy is called before
							   // Rozszerzenia.getBledy is read for the message text.
							   dok.WypiszBledy();
							   string b = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();

							}
						}
					}
				}
				else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentPZ)
				{
					DokumentPZ doc = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Dane.Wszystkie(x => x.Id == id_dokumentu).FirstOrDefault();
					if (doc != null)
					{
						using (IPrzyjecieZewnetrzne dok = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Znajdz(doc))
						{
							IStatusyDokumentowDaneDomyslne def_stat = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
							dok.Dane.StatusDokumentu = def_stat.Przychod_PrzyjetyTowar;
							zwrot = dok.Zapisz();
							if (!zwrot)
							{
								dok.WypiszBledy();
								string b = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();

							}
						}

							
					}
				}
				else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentDS)
				{
						InsERT.Moria.ModelDanych.DokumentDS doc = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Dane.Wszystkie(x => x.Id == id_dokumentu).FirstOrDefault();
					if (doc != null)
					{
						using (IDokumentSprzedazy dok = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Znajdz(doc))
						{
							IStatusyDokumentowDaneDomyslne def_stat = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
							dok.Dane.StatusDokumentu = def_stat.Sprzedaz_WydanoWykonano;
							zwrot = dok.Zapisz();
							if (!zwrot)
							{
								dok.WypiszBledy();
								string b = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();

							}
						}
					}
				}
				else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentDZ)
				{
					DokumentDZ doc = Sfera.PodajObiektTypu<IDokumentyZakupu>().Dane.Wszystkie(x => x.Id == id_dokumentu).FirstOrDefault();
					if (doc != null)
					{
						using (IDokumentZakupu dok = Sfera.PodajObiektTypu<IDokumentyZakupu>().Znajdz(doc))
						{
							IStatusyDokumentowDaneDomyslne def_stat = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
							dok.Dane.StatusDokumentu = def_stat.Zakup_PrzyjetoOdebrano;
							zwrot = dok.Zapisz();
							if (!zwrot)
							{
								dok.WypiszBledy();
								string b = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();

							}
						}
					}

				}
			}
			catch 
			{

			}
			return zwrot;


		}



		/// <summary>
		/// Creates a new sales document from a WZ: an invoice for FS, a receipt for PA and a named
		/// receipt for PAi. Other ZrealizujJako values create nothing and return false. error stays
		/// empty unless Zapisz fails.
		/// </summary>
		public static bool ZrealizujWZJako(int id_dokumentu, ZrealizujJako zrealizuj , out string error)
		{
			bool zwrot = false;
			error = "";
			try
			{
				

				// Two-stage lookup: the id must first exist among all documents, and then it must
				// also be a WZ for anything to be created.
				Dokument dokument = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
				if (dokument != null)
				{
					DokumentWZ doc = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Dane.Wszystkie(x => x.Id == dokument.Id).FirstOrDefault();

					if (doc != null)
					{
						if (zrealizuj == ZrealizujJako.FS)
						{
							using (IDokumentSprzedazy kopia = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzFaktureSprzedazy())
							{
								// Copies all positions of the WZ (doc.Pozycje) into the new
								// document, with BezKonsolidacji as the grouping parameter.
								kopia.WypelnijNaPodstawieWZ(doc.Pozycje, doc, ParametryGrupowaniaDS.BezKonsolidacji);

								zwrot = kopia.Zapisz();
								if (!zwrot)
								{
									kopia.WypiszBledy();
									// error carries the text from getBledy back to the caller. An
									// exception instead leaves error empty and the result false.
									error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();

								}
							}
						}
						else if (zrealizuj == ZrealizujJako.PA)
						{
							using (IDokumentSprzedazy kopia = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzParagon())
							{
								kopia.WypelnijNaPodstawieWZ(doc.Pozycje, doc, ParametryGrupowaniaDS.BezKonsolidacji);

								zwrot = kopia.Zapisz();
								if (!zwrot)
								{
									kopia.WypiszBledy();
									error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();

								}
							}
						}
						else if (zrealizuj == ZrealizujJako.PAi)
						{
							using (IDokumentSprzedazy kopia = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzParagonImienny())
							{
								kopia.WypelnijNaPodstawieWZ(doc.Pozycje, doc, ParametryGrupowaniaDS.BezKonsolidacji);

								zwrot = kopia.Zapisz();
								if (!zwrot)
								{
									kopia.WypiszBledy();
									error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();

								}
							}
						}


					}

				}


			}
			catch
			{

			}
			return zwrot;


		}

		/// <summary>
		/// Creates a purchase document from a PZ: a purchase invoice for FZ or an RR purchase
		/// invoice for RR. Other ZrealizujJako values create nothing and return false.
		/// </summary>
		public static bool ZrealizujPZJako(int id_dokumentu, ZrealizujJako zrealizuj, out string error)
		{
			bool zwrot = false;
			error = "";
			try
			{
				Dokument dokument = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
				if (dokument != null)
				{
					DokumentPZ doc = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Dane.Wszystkie(x => x.Id == dokument.Id).FirstOrDefault();

					if (doc != null)
					{
						if (zrealizuj == ZrealizujJako.FZ)
						{
							using (IDokumentZakupu kopia = Sfera.PodajObiektTypu<IDokumentyZakupu>().UtworzFaktureZakupu())
							{
								// Fills the new purchase document from every PZ position, using
								// ParametryGrupowaniaDZ.BezKonsolidacji.
								kopia.WypelnijNaPodstawiePZ(doc.Pozycje, doc, ParametryGrupowaniaDZ.BezKonsolidacji);

								zwrot = kopia.Zapisz();
								if (!zwrot)
								{
									kopia.WypiszBledy();
									error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();

								}
							}
						}
						else if (zrealizuj == ZrealizujJako.RR)
						{
							using (IDokumentZakupu kopia = Sfera.PodajObiektTypu<IDokumentyZakupu>().UtworzFaktureZakupuRR())
							{
								kopia.WypelnijNaPodstawiePZ(doc.Pozycje, doc, ParametryGrupowaniaDZ.BezKonsolidacji);

								zwrot = kopia.Zapisz();
								if (!zwrot)
								{
									kopia.WypiszBledy();
									error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();

								}
							}
						}
						


					}

				}


			}
			catch
			{

			}
			// Returns true only when the selected branch ran and Zapisz succeeded.
			return zwrot;


		}


	}


}
