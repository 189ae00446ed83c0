-- Rows of the demo database (databaseDemo.db, the asset the demo login copies and opens): its
-- schema is the client migration's (MigrationsScripts/Scripts), these are the rows the demo
-- account reads. The demo user logs in as user01; its password is the one the login screen
-- compares (not stored here).
INSERT INTO usuario (idusuario, login, nome, ativo, root, usachat, notificacaonaofechamento)
VALUES (1, 'user01', 'Usuário de demonstração', 1, 0, 0, 0);
