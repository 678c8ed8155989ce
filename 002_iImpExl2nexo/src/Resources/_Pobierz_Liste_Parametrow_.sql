IF OBJECT_ID(N'dbo.[__i-sys_Pobierz_Liste_Parametrow]') IS NOT NULL DROP PROCEDURE dbo.[__i-sys_Pobierz_Liste_Parametrow]
GO
CREATE PROCEDURE dbo.[__i-sys_Pobierz_Liste_Parametrow]
    @nazwa_app nvarchar(100), @id_usera int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT nazwa_profilu, Zmieniono FROM dbo.[__i-sys_Parametry]
    WHERE nazwa_app = @nazwa_app AND id_usera = @id_usera
    ORDER BY nazwa_profilu;
END
GO
