SELECT TOP 1 a.Symbol
FROM ModelDanychContainer.Asortymenty a
INNER JOIN ModelDanychContainer.KodyKreskowe k ON k.Asortyment_Id = a.Id
WHERE k.Kod = '{0}'
