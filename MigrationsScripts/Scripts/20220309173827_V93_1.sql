-- 0001_Init's schema (from the entities) already has posse, arrendamento, pessoafisica,
-- pessoafisicacomplementar and pessoajuridica with their *SEQ columns, as the server's migration
-- V93_1 leaves them; recorded so SincronizacaoDAO.SetAjusteCamposSincronizacao, whose rebuilds run
-- only before V93_1, does not drop those columns (the property and partner repositories write them).
INSERT INTO "__EFMigrationsHistory" ("MigrationId", "ProductVersion")
VALUES ('20220309173827_V93_1', '10.0.15');
