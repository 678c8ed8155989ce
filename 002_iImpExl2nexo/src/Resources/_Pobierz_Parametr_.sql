IF OBJECT_ID(N'dbo.[__i-sys_Pobierz_Parametr]') IS NOT NULL DROP PROCEDURE dbo.[__i-sys_Pobierz_Parametr]
GO
CREATE PROCEDURE dbo.[__i-sys_Pobierz_Parametr]
    @nazwa_app nvarchar(100), @nazwa_profilu nvarchar(200), @id_usera int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT Wartosc FROM dbo.[__i-sys_Parametry]
    WHERE nazwa_app = @nazwa_app AND nazwa_profilu = @nazwa_profilu AND id_usera = @id_usera;
END
GO
