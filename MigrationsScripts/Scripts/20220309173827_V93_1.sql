-- 0001_Init is the client schema of the model after migration 20220309173827_V93_1 (with its
-- *SEQ columns); recorded here so the start's fix-up for older bases (SincronizacaoDAO.
-- SetAjusteCamposSincronizacao, run while V93_1 is not recorded) leaves those columns alone.
INSERT INTO "__EFMigrationsHistory" ("MigrationId", "ProductVersion")
VALUES ('20220309173827_V93_1', '10.0.15');
