-- Magazyn profili programów: wartość (JSON) pod nazwą programu, profilu i Id użytkownika nexo.
IF OBJECT_ID(N'dbo.[__i-sys_Parametry]') IS NULL
CREATE TABLE dbo.[__i-sys_Parametry] (
    nazwa_app nvarchar(100) NOT NULL,
    nazwa_profilu nvarchar(200) NOT NULL,
    id_usera int NOT NULL,
    Wartosc nvarchar(max) NULL,
    Zmieniono datetime NOT NULL DEFAULT GETDATE(),
    PRIMARY KEY (nazwa_app, nazwa_profilu, id_usera)
)
GO
IF OBJECT_ID(N'dbo.[__i-sys_Zapisz_Parametr]') IS NOT NULL DROP PROCEDURE dbo.[__i-sys_Zapisz_Parametr]
GO
CREATE PROCEDURE dbo.[__i-sys_Zapisz_Parametr]
    @nazwa_app nvarchar(100), @nazwa_profilu nvarchar(200), @id_usera int, @wartosc nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.[__i-sys_Parametry] SET Wartosc = @wartosc, Zmieniono = GETDATE()
    WHERE nazwa_app = @nazwa_app AND nazwa_profilu = @nazwa_profilu AND id_usera = @id_usera;
    IF @@ROWCOUNT = 0
        INSERT INTO dbo.[__i-sys_Parametry] (nazwa_app, nazwa_profilu, id_usera, Wartosc)
        VALUES (@nazwa_app, @nazwa_profilu, @id_usera, @wartosc);
END
GO
