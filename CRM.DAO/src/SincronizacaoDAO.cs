using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO for sync control that also carries the local schema upgrade steps and the list of tables
    /// excluded from sync.
    /// </summary>
    public class SincronizacaoDAO : AbstractDAO<ControleSincronizacao>
    {
        /// <summary>
        /// Both arguments go to the base constructor. In this class TransactionDB serves every
        /// query and ExecuteSQL's transaction. Controller is used only by the sequence-numbering
        /// steps, which call GetNextID on it.
        /// </summary>
        public SincronizacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }
        /// <summary>
        /// Brings the local database up to the current schema. Each step checks before changing
        /// anything, so calling this repeatedly is harmless. Every step is wrapped on its own so
        /// one failure does not stop the rest. It uses the DAO's TransactionDB, and the rebuild
        /// steps open their own transaction through ExecuteSQL.
        /// </summary>
        public async Task SetAjusteCamposSincronizacao()
        {
            // One query object is reused by every step that follows. Each step assigns SQL before
            // opening or executing, so only the object carries over, never a statement. The using
            // block disposes it when the method finishes, or when the unguarded migration-history
            // query throws.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                try
                {
                    // The name test is an exact text comparison, so only the lowercase spelling
                    // imagemlogo is found. A column stored as ImagemLogo would not match. The
                    // ALTER would then be rejected as a duplicate, because SQLite column names
                    // ignore case, and the catch would absorb the error.
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('parceiro') where name = 'imagemlogo'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        // SQLite keeps bytea as the declared type name without checking stored
                        // values against it. Existing parceiro rows read NULL in the new column
                        // because no default is given.
                        oSQL.SQL = @"ALTER TABLE parceiro ADD COLUMN imagemlogo bytea;";

                        // Any error ExecSQL raises lands in the empty catch below. Nothing is
                        // logged or returned, so the caller cannot tell that this column was not
                        // added.
                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    // pvpedido receives cfop, tipooperacao and idparceiroentrega in three
                    // independent steps, each with its own probe. A database that already has cfop
                    // still gets the other two.
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('pvpedido') where name = 'cfop'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        // SQLite does not enforce the (60) in character varying(60), so longer
                        // text can still be stored. Existing orders start with NULL in the new
                        // column.
                        oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN cfop character varying(60) NULL;";

                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('pvpedido') where name = 'tipooperacao'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN tipooperacao character varying(60) NULL;";

                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    // idparceiroentrega is the last of the three pvpedido columns in this part.
                    // The order among them has no effect, since no step reads a column another
                    // step adds.
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('pvpedido') where name = 'idparceiroentrega'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        // The column is declared without REFERENCES, so the database does not
                        // check that a stored value matches an existing partner row. Existing
                        // orders read NULL.
                        oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN idparceiroentrega bigint NULL;";

                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    // oportunidade gains a nullable timestamp. Every existing opportunity starts
                    // with NULL in it, and nothing here backfills a value.
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('oportunidade') where name = 'dataoportunidadeperdida'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        // timestamp without time zone is only a declared type in SQLite. The
                        // stored format is whatever the writer supplies, such as the text that
                        // datetime('now','localtime') produces in the triggers of this class.
                        oSQL.SQL = @"ALTER TABLE oportunidade ADD COLUMN dataoportunidadeperdida timestamp without time zone NULL;";

                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    // ssservico gets datahorafim before datahorainicio, each with its own probe
                    // and try. A database missing both gets both in one call, and one that has
                    // only datahorainicio gets only datahorafim.
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('ssservico') where name = 'datahorafim'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        oSQL.SQL = @"ALTER TABLE ssservico ADD COLUMN datahorafim timestamp without time zone NULL;";

                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('ssservico') where name = 'datahorainicio'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        oSQL.SQL = @"ALTER TABLE ssservico ADD COLUMN datahorainicio timestamp without time zone NULL;";

                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    // itempedido gets dataentregamesano and quinzena in two independent steps.
                    // Both use the same exact-name probe as the columns above, so each is added
                    // only where that precise lowercase name is absent.
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('itempedido') where name = 'dataentregamesano'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        oSQL.SQL = @"ALTER TABLE itempedido ADD COLUMN dataentregamesano timestamp without time zone NULL;";

                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('itempedido') where name = 'quinzena'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        // numeric(5,0) is a declared type only, and SQLite does not cap values at
                        // five digits. Existing items read NULL in quinzena.
                        oSQL.SQL = @"ALTER TABLE itempedido ADD COLUMN quinzena numeric(5,0) NULL;";

                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    // The lookup uses the lowercase table name while the ALTER uses mixed case.
                    // Both address the same table because SQLite table names ignore case.
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('configuradorcampodemonstrativoavaliacao') where name = 'idcultura'";
                    // The ALTER for idcultura leaves out NULL, which in SQLite still allows NULL.
                    // Existing rows therefore read NULL exactly as they do for the columns
                    // declared NULL explicitly.
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        oSQL.SQL = @"ALTER TABLE ConfiguradorCampoDemonstrativoAvaliacao ADD COLUMN idcultura bigint;";

                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    // ordemdeimpressao and obrigatorio follow in their own steps on the same
                    // table. A failure adding idcultura does not stop either of them from being
                    // probed and added.
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('configuradorcampodemonstrativoavaliacao') where name = 'ordemdeimpressao'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        oSQL.SQL = @"ALTER TABLE ConfiguradorCampoDemonstrativoAvaliacao ADD COLUMN ordemdeimpressao numeric(18,0) NULL;";
                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('configuradorcampodemonstrativoavaliacao') where name = 'obrigatorio'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        // numeric(5,0) on obrigatorio matches the flag-like columns elsewhere in
                        // this class, such as exibirrtrusuario. Nothing here limits its values to
                        // 0 or 1.
                        oSQL.SQL = @"ALTER TABLE ConfiguradorCampoDemonstrativoAvaliacao ADD COLUMN obrigatorio numeric(5,0) NULL;";
                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    // pvpedidoitem is a separate table from itempedido above. Its probe and ALTER
                    // do not depend on either itempedido step succeeding.
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('pvpedidoitem') where name = 'margemgerencialaplicada'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        // SQLite does not enforce the (36,18) precision declared here. Existing
                        // order items read NULL in margemgerencialaplicada.
                        oSQL.SQL = @"ALTER TABLE pvpedidoitem ADD COLUMN margemgerencialaplicada numeric(36,18) NULL;";

                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    // configuradorrtr and its three sync triggers are created only when the table
                    // is absent. If the table already exists, its triggers are left as they are.
                    oSQL.SQL = @"SELECT name FROM sqlite_master WHERE type='table' and name='configuradorrtr'";
                    // Only the existence of configuradorrtr is tested, not its columns. A table
                    // with this name created by any other means is kept as it is, with whatever
                    // columns it has.
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        // Column defaults mirror the other sync tables: versionsync and synced
                        // start at 0 and both timestamps default to local time.
                        oSQL.SQL = @"CREATE TABLE configuradorrtr(
                            idconfiguradorrtr bigint NOT NULL CONSTRAINT PK_configuradorrtr PRIMARY KEY,
                            created_at timestamp without time zone NOT NULL DEFAULT(datetime('now', 'localtime')),
                            updated_at timestamp without time zone NOT NULL DEFAULT(datetime('now', 'localtime')),
                            versionsync integer NOT NULL DEFAULT(0),
                            synchronization_key varchar(40) NULL,
                            synced integer NOT NULL DEFAULT(0),
                            modelortr integer NOT NULL DEFAULT(0),
                            exibirrtrusuario numeric(5, 0) NOT NULL DEFAULT(0),
                            comunicasuperior numeric(5, 0) NOT NULL DEFAULT(0),
                            comunicacriador numeric(5, 0) NOT NULL DEFAULT(0),
                            comunicatodossuperiores numeric(5, 0) NOT NULL DEFAULT(0),
                            email text NULL,
                            nomenclatura varchar(200) NULL,
                            idusuariocadastro bignint NOT NULL,
                            datahoracadastro timestamp with time zone NOT NULL,
                            imagemrodape bytea NULL,
                            exibirassinaturartr numeric(5, 0) NOT NULL,
                            exibirclasseservico numeric(5, 0) NOT NULL,
                            CONSTRAINT FK_configuradorrtr_usuario_idusuariocadastro FOREIGN KEY(idusuariocadastro) REFERENCES usuario(idusuario) ON DELETE RESTRICT
                        );";
                        // Four columns are NOT NULL without a default: idusuariocadastro,
                        // datahoracadastro, exibirassinaturartr and exibirclasseservico. Every
                        // insert must supply them. The foreign key to usuario is checked only
                        // while the connection has foreign keys enabled, and this step does not
                        // change that setting.
                        oSQL.ExecSQL();

                        // Any leftover trigger is dropped first because CREATE TRIGGER fails if
                        // one with the same name already exists.
                        oSQL.SQL = @"DROP TRIGGER IF EXISTS CRMSYNC_INSERT_configuradorrtr;";
                        // These trigger statements run one at a time on the shared query object,
                        // not through ExecuteSQL. This method opens no transaction around them, so
                        // each one takes effect as soon as it runs.
                        oSQL.ExecSQL();

                        // The trigger fires only when dcdbid's transmisaofinalizada is true or
                        // NULL. If dcdbid has no rows, the subquery yields NULL, the WHEN is false
                        // and nothing is logged. With more than one row, only the first row
                        // returned is consulted.
                        oSQL.SQL = @"CREATE TRIGGER CRMSYNC_INSERT_configuradorrtr BEFORE INSERT
                                                                    ON configuradorrtr FOR EACH ROW
                                            WHEN(select coalesce(transmisaofinalizada, true) from dcdbid)
                                            BEGIN

                                                
                                                INSERT OR IGNORE INTO controlesincronizacao
                                                        (table_name, local_timestamp, local_synced)
                                                    VALUES('configuradorrtr', datetime('now', 'localtime'), 0); 

                                                UPDATE controlesincronizacao
                                                    SET local_timestamp = datetime('now', 'localtime'),
                                                        local_synced = 0
                                                    WHERE table_name = 'configuradorrtr';

                        END ";
                        // In the trigger body, INSERT OR IGNORE creates the controlesincronizacao
                        // row for configuradorrtr when none exists. The UPDATE after it sets
                        // local_timestamp to now and local_synced to 0. Provided table_name is
                        // unique in that table, together they leave one refreshed entry whether or
                        // not the row was there before.
                        oSQL.ExecSQL();

                        oSQL.SQL = @"DROP TRIGGER IF EXISTS CRMSYNC_UPDATE_configuradorrtr; ";
                        oSQL.ExecSQL();
                        // This BEFORE UPDATE trigger updates its own table to stamp updated_at and
                        // reset synced. SQLite's recursive_triggers setting is off by default, so
                        // the inner UPDATE does not fire this trigger again.
                        oSQL.SQL = @"CREATE TRIGGER CRMSYNC_UPDATE_configuradorrtr BEFORE UPDATE
                                                                    ON configuradorrtr FOR EACH ROW
                                            WHEN(select coalesce(transmisaofinalizada, true) from dcdbid)
                                            BEGIN

                                                UPDATE configuradorrtr
                                                SET UPDATED_AT = datetime('now', 'localtime'),
                                                    SYNCED = 0
                                                WHERE idconfiguradorrtr = OLD.idconfiguradorrtr;

                                            
                                            INSERT OR IGNORE INTO controlesincronizacao
                                                    (table_name, local_timestamp, local_synced)
                                                                        VALUES('configuradorrtr', datetime('now', 'localtime'), 0);

                                            UPDATE controlesincronizacao
                                                                        SET local_timestamp = datetime('now', 'localtime'),
                                                                            local_synced = 0
                                                                        WHERE table_name = 'configuradorrtr';

                        END ";
                        // The inner UPDATE targets only the row being changed, through
                        // OLD.idconfiguradorrtr. A statement that updates ten rows fires the
                        // trigger ten times, and each firing stamps one row and refreshes the same
                        // controlesincronizacao entry.
                        oSQL.ExecSQL();
                        oSQL.SQL = @"DROP TRIGGER IF EXISTS CRMSYNC_DELETE_configuradorrtr;";
                        oSQL.ExecSQL();


                        // The delete is logged only for rows that carry a synchronization key. A
                        // row never sent to the server has nothing to delete remotely. This
                        // trigger is AFTER DELETE so OLD still holds the key being logged.
                        oSQL.SQL = @"CREATE TRIGGER CRMSYNC_DELETE_configuradorrtr AFTER DELETE
                                                                ON configuradorrtr FOR EACH ROW
                                        WHEN(select coalesce(transmisaofinalizada, true) from dcdbid)
                                             AND OLD.SYNCHRONIZATION_KEY IS NOT NULL
                                        BEGIN
                                            INSERT INTO DELETEDRECORD(SYNCHRONIZATION_KEY, TABLE_NAME, DELETED_AT)
                                            VALUES(OLD.SYNCHRONIZATION_KEY, 'configuradorrtr', datetime('now', 'localtime'));
                        END ";
                        // Each deleted row that carries a key adds one DELETEDRECORD row holding
                        // that key, the table name and the local time. Deleting three keyed rows
                        // and one unkeyed row in one statement adds three entries.
                        oSQL.ExecSQL();
                    }
                }
                catch { }

                try
                {
                    // parceiroavalista gets idestadocivil as a plain nullable column, probed by
                    // exact name like the other additions.
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('parceiroavalista') where name = 'idestadocivil'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        // No foreign key is declared here. The pessoafisicacomplementar rebuild
                        // further down, by contrast, declares its own idestadocivil with a
                        // reference to estadocivil.
                        oSQL.SQL = @"ALTER TABLE parceiroavalista ADD COLUMN idestadocivil numeric(18,0) NULL;";
                        oSQL.ExecSQL();
                    }
                }
                catch { }

                // Approval-rule types are normalised only while at least one REGRAETAPA row still
                // has TIPODEFAIXA = 1. Once those rows are mapped to 15 or another code, later
                // runs skip the whole block.
                try
                {
                    // The probe returns one row per matching REGRAETAPA row, but only whether the
                    // count is above zero is used. One matching row is enough to run all ten
                    // statements below over the entire table.
                    oSQL.SQL = "SELECT 1 FROM REGRAETAPA WHERE TIPODEFAIXA = 1";
                    // If REGRAETAPA or its TIPODEFAIXA column does not exist, the SELECT throws
                    // and the catch skips the whole normalisation.
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count > 0)
                    {
                        // Each of the following UPDATEs keeps one flag and clears every other flag
                        // on rows where that flag is 1. Statement order is the priority: a flag
                        // cleared by an earlier statement no longer matches a later one. For
                        // example, a row with OBRIGATORIA=1 and VERIFICARMARGEMMINIMA=1 ends with
                        // only OBRIGATORIA=1. After all nine statements, each row has at most one
                        // of the flags set.
                        oSQL.SQL = @"UPDATE 
                                            REGRAETAPA SET ALTERACAOVALORFRETE = 0, VERIFICADATAVALIDADE = 0, VERIFICAPERCENTUALDESCONTOMAXIMO = 0, 
                                            VERIFICAPERCENTUALDESCONTOOFERTA = 0, DUPLODOMICILIO = 0, VERIFICALOCALRESTRITO = 0, VERIFICADATAVENCIMENTOSUPERIORTABELA = 0,
                                            VERIFICARMARGEMMINIMA = 0
                                        WHERE 
                                            OBRIGATORIA = 1;";
                        // This statement and the eight after it filter only on their own flag, not
                        // on TIPODEFAIXA, so rows whose type was already something other than 1
                        // also have their flags reduced. A NULL flag never matches '= 1'. On a
                        // matched row, the other flags become 0 even where they were NULL.
                        oSQL.ExecSQL();

                        oSQL.SQL = @"UPDATE 
                                            REGRAETAPA SET OBRIGATORIA = 0, VERIFICADATAVALIDADE = 0, VERIFICAPERCENTUALDESCONTOMAXIMO = 0, 
                                            VERIFICAPERCENTUALDESCONTOOFERTA = 0, DUPLODOMICILIO = 0, VERIFICALOCALRESTRITO = 0, VERIFICADATAVENCIMENTOSUPERIORTABELA = 0,
                                            VERIFICARMARGEMMINIMA = 0
                                        WHERE 
                                            ALTERACAOVALORFRETE = 1;";
                        // Example: a row with OBRIGATORIA = 0, ALTERACAOVALORFRETE = 1,
                        // VERIFICADATAVALIDADE = 1 and VERIFICARMARGEMMINIMA = 1 is skipped by the
                        // first statement and matched here. It is left with only the freight flag,
                        // so the later validity and margin statements no longer match it, and the
                        // CASE gives it 22.
                        oSQL.ExecSQL();

                        oSQL.SQL = @"UPDATE 
                                            REGRAETAPA SET OBRIGATORIA = 0, ALTERACAOVALORFRETE = 0, VERIFICAPERCENTUALDESCONTOMAXIMO = 0, 
                                            VERIFICAPERCENTUALDESCONTOOFERTA = 0, DUPLODOMICILIO = 0, VERIFICALOCALRESTRITO = 0, VERIFICADATAVENCIMENTOSUPERIORTABELA = 0,
                                            VERIFICARMARGEMMINIMA = 0
                                        WHERE 
                                            VERIFICADATAVALIDADE = 1;";
                        // After the first two statements, any row still holding OBRIGATORIA = 1 or
                        // ALTERACAOVALORFRETE = 1 has every other flag at 0. Rows matched here
                        // therefore have neither of those two flags set.
                        oSQL.ExecSQL();

                        oSQL.SQL = @"UPDATE 
                                            REGRAETAPA SET OBRIGATORIA = 0, VERIFICADATAVALIDADE = 0, ALTERACAOVALORFRETE = 0, 
                                            VERIFICAPERCENTUALDESCONTOOFERTA = 0, DUPLODOMICILIO = 0, VERIFICALOCALRESTRITO = 0, VERIFICADATAVENCIMENTOSUPERIORTABELA = 0,
                                            VERIFICARMARGEMMINIMA = 0
                                        WHERE 
                                            VERIFICAPERCENTUALDESCONTOMAXIMO = 1;";
                        // By this point each of the three earlier flags is exclusive wherever it
                        // is 1. This statement only affects rows whose highest-priority set flag
                        // is VERIFICAPERCENTUALDESCONTOMAXIMO.
                        oSQL.ExecSQL();

                        oSQL.SQL = @"UPDATE 
                                            REGRAETAPA SET OBRIGATORIA = 0, VERIFICADATAVALIDADE = 0, ALTERACAOVALORFRETE = 0, 
                                            VERIFICAPERCENTUALDESCONTOMAXIMO = 0, DUPLODOMICILIO = 0, VERIFICALOCALRESTRITO = 0, VERIFICADATAVENCIMENTOSUPERIORTABELA = 0,
                                            VERIFICARMARGEMMINIMA = 0
                                        WHERE 
                                            VERIFICAPERCENTUALDESCONTOOFERTA = 1;";
                        oSQL.ExecSQL();

                        oSQL.SQL = @"UPDATE 
                                            REGRAETAPA SET OBRIGATORIA = 0, VERIFICADATAVALIDADE = 0, ALTERACAOVALORFRETE = 0, 
                                            VERIFICAPERCENTUALDESCONTOMAXIMO = 0, VERIFICAPERCENTUALDESCONTOOFERTA = 0, VERIFICALOCALRESTRITO = 0, VERIFICADATAVENCIMENTOSUPERIORTABELA = 0,
                                            VERIFICARMARGEMMINIMA = 0
                                        WHERE 
                                            DUPLODOMICILIO = 1;";
                        // DUPLODOMICILIO comes sixth in this order, yet its CASE code, 16, is
                        // lower than the codes of the flags ahead of it. Priority follows
                        // statement order, not the numeric code.
                        oSQL.ExecSQL();

                        oSQL.SQL = @"UPDATE 
                                            REGRAETAPA SET OBRIGATORIA = 0, VERIFICADATAVALIDADE = 0, ALTERACAOVALORFRETE = 0, 
                                            VERIFICAPERCENTUALDESCONTOMAXIMO = 0, VERIFICAPERCENTUALDESCONTOOFERTA = 0, DUPLODOMICILIO = 0, VERIFICADATAVENCIMENTOSUPERIORTABELA = 0,
                                            VERIFICARMARGEMMINIMA = 0
                                        WHERE 
                                            VERIFICALOCALRESTRITO = 1;";
                        // Example: a row with both DUPLODOMICILIO = 1 and VERIFICALOCALRESTRITO =
                        // 1 has this flag cleared by the DUPLODOMICILIO statement just above. It
                        // never matches here and ends with code 16, not 17.
                        oSQL.ExecSQL();

                        oSQL.SQL = @"UPDATE 
                                            REGRAETAPA SET OBRIGATORIA = 0, VERIFICADATAVALIDADE = 0, ALTERACAOVALORFRETE = 0, 
                                            VERIFICAPERCENTUALDESCONTOMAXIMO = 0, VERIFICAPERCENTUALDESCONTOOFERTA = 0, DUPLODOMICILIO = 0, VERIFICALOCALRESTRITO = 0,
                                            VERIFICARMARGEMMINIMA = 0
                                        WHERE 
                                            VERIFICADATAVENCIMENTOSUPERIORTABELA = 1;";
                        oSQL.ExecSQL();

                        oSQL.SQL = @"UPDATE 
                                            REGRAETAPA SET OBRIGATORIA = 0, VERIFICADATAVALIDADE = 0, ALTERACAOVALORFRETE = 0, 
                                            VERIFICAPERCENTUALDESCONTOMAXIMO = 0, VERIFICAPERCENTUALDESCONTOOFERTA = 0, DUPLODOMICILIO = 0, VERIFICALOCALRESTRITO = 0,
                                            VERIFICADATAVENCIMENTOSUPERIORTABELA = 0
                                        WHERE 
                                            VERIFICARMARGEMMINIMA = 1;";
                        // As the last of the nine, this statement can only match rows where
                        // VERIFICARMARGEMMINIMA is the sole flag still at 1. Its only effect on
                        // those rows is to turn remaining NULL flags into 0.
                        oSQL.ExecSQL();

                        // Maps the single remaining flag to a TIPODEFAIXA code: OBRIGATORIA→15,
                        // ALTERACAOVALORFRETE→22, VERIFICADATAVALIDADE→18,
                        // VERIFICAPERCENTUALDESCONTOMAXIMO→21,
                        // VERIFICAPERCENTUALDESCONTOOFERTA→20, DUPLODOMICILIO→16,
                        // VERIFICALOCALRESTRITO→17, VERIFICADATAVENCIMENTOSUPERIORTABELA→19,
                        // VERIFICARMARGEMMINIMA→23. A row with no flag and TIPODEFAIXA=1 becomes
                        // 15, and any other row keeps its value. There is no WHERE, so every row
                        // in REGRAETAPA is evaluated.
                        oSQL.SQL = @"UPDATE REGRAETAPA SET TIPODEFAIXA = 
                                            CASE 
                                                WHEN OBRIGATORIA = 1 THEN 15
                                                WHEN ALTERACAOVALORFRETE = 1 THEN 22
                                                WHEN VERIFICADATAVALIDADE = 1 THEN 18
                                                WHEN VERIFICAPERCENTUALDESCONTOMAXIMO = 1 THEN 21
                                                WHEN VERIFICAPERCENTUALDESCONTOOFERTA = 1 THEN 20
                                                WHEN DUPLODOMICILIO = 1 THEN 16
                                                WHEN VERIFICALOCALRESTRITO = 1 THEN 17
                                                WHEN VERIFICADATAVENCIMENTOSUPERIORTABELA = 1 THEN 19
                                                WHEN VERIFICARMARGEMMINIMA = 1 THEN 23
                                                WHEN TIPODEFAIXA = 1 THEN 15
                                                ELSE TIPODEFAIXA
                                            END;";
                        // This method does not wrap these statements in a transaction. If one
                        // fails before the CASE runs, the flags already cleared stay cleared and
                        // TIPODEFAIXA = 1 remains, so the gate reopens on the next call and the
                        // sequence reruns. Rows already reduced to one flag are not changed
                        // further by that rerun. Example of the CASE: a row with TIPODEFAIXA = 7
                        // and VERIFICALOCALRESTRITO = 1 becomes 17, because flagged rows are
                        // remapped whatever their previous code.
                        oSQL.ExecSQL();

                    }
                }
                catch { }

                try
                {
                    // This runs on every call. It turns every 0 into 1 and leaves other values
                    // untouched, so after the first run it changes nothing.
                    oSQL.SQL = @"UPDATE CONFIGURADORCAMPODEMONSTRATIVO SET PERMITECOLETAASSINATURACAMPOFINALIZADO = 1 WHERE PERMITECOLETAASSINATURACAMPOFINALIZADO = 0";
                    // NULL values are not matched by '= 0' and stay NULL. If
                    // CONFIGURADORCAMPODEMONSTRATIVO or the column does not exist, the statement
                    // throws and the catch moves on.
                    oSQL.ExecSQL();
                }
                catch { }


                try
                {
                    // parametrogrid is optional. Its columns are added only when the table exists,
                    // because ALTER on a missing table would fail.
                    oSQL.SQL = @"SELECT name FROM sqlite_master WHERE type='table' and name='parametrogrid'";
                    // The table test compares the stored name exactly, so parametrogrid must be
                    // recorded in lowercase to be found. When it is not found, neither column is
                    // attempted.
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count > 0)
                    {
                        // The two columns sit in nested tries, so a failure on tamanho still lets
                        // ordem be probed and added. The outer catch only sees a failure of the
                        // table probe itself.
                        try
                        {
                            // Both parametrogrid columns are numeric(5,0) NULL, so existing grid
                            // parameter rows read NULL in each after the additions.
                            oSQL.SQL = @"SELECT * FROM pragma_table_info('parametrogrid') where name = 'tamanho'";
                            if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                            {
                                oSQL.SQL = @"ALTER TABLE parametrogrid ADD COLUMN tamanho numeric(5,0) NULL;";

                                oSQL.ExecSQL();
                            }
                        }
                        catch { }

                        try
                        {
                            oSQL.SQL = @"SELECT * FROM pragma_table_info('parametrogrid') where name = 'ordem'";
                            if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                            {
                                oSQL.SQL = @"ALTER TABLE parametrogrid ADD COLUMN ordem numeric(5,0) NULL;";

                                oSQL.ExecSQL();
                            }
                        }
                        catch { }
                    }
                }
                catch { }



                // The rebuilds below run only while migration 20220309173827_V93_1 is absent from
                // __EFMIGRATIONSHISTORY. This query sits outside any try, so a failure here, such
                // as a missing history table, leaves the method instead of being swallowed.
                oSQL.SQL = "SELECT MIGRATIONID FROM __EFMIGRATIONSHISTORY WHERE MIGRATIONID = '20220309173827_V93_1'";
                // Once the checked migration is recorded, all four rebuilds below stop for good,
                // even on a database where a sequence column survives. Each rebuild needs two
                // conditions: the migration must be absent, and its own column must still be
                // present.
                if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                {
                    try
                    {
                        // The test is the reverse of the column additions above. The presence of
                        // idposseseq, Count > 0, is what starts the rebuild, and a database that
                        // never had the column skips it.
                        oSQL.SQL = @"SELECT * FROM pragma_table_info('posse') where name = 'idposseseq'";
                        if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count > 0)
                        {
                            // The rebuild copies every column except idposseseq into a temp table,
                            // drops posse, recreates it without that column and copies the rows
                            // back. Because the check above only fires while idposseseq exists,
                            // running this again after a successful rebuild does nothing. The sync
                            // columns (synchronization_key, synced, versionsync, timestamps) are
                            // copied as well, so each row keeps its sync state.
                            ExecuteSQL(@"CREATE TABLE posse_temp AS SELECT idposse, created_at, updated_at, versionsync, synchronization_key, synced, datavenda, chaveerp FROM posse|

                                        DROP TABLE posse|
                                        
                                        CREATE TABLE posse (
                                            idposse bigint NOT NULL CONSTRAINT PK_posse PRIMARY KEY,
                                            created_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                            updated_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                            versionsync integer NOT NULL DEFAULT (0),
                                            synchronization_key varchar(40) NULL,
                                            synced integer NOT NULL DEFAULT (0),
                                            datavenda date NULL,
                                            chaveerp character varying(60) NULL,
                                            CONSTRAINT FK_posse_vinculoimobiliario_idposse FOREIGN KEY (idposse) REFERENCES vinculoimobiliario (idvinculoimobiliario) ON DELETE RESTRICT
                                        ) |
                                        
                                        
                                        INSERT INTO posse (idposse, created_at, updated_at, versionsync, synchronization_key, synced, datavenda, chaveerp) SELECT idposse, created_at, updated_at, versionsync, synchronization_key, synced, datavenda, chaveerp FROM posse_temp|
                                        
                                        
                                        DROP TABLE posse_temp|
                                        
                                        
                                        CREATE INDEX IX_posse_synchronization_key ON posse (synchronization_key)|
                                        

                                        DROP TRIGGER IF EXISTS CRMSYNC_INSERT_posse|
                                        
                                        DROP TRIGGER IF EXISTS CRMSYNC_UPDATE_posse|
                                        
                                        DROP TRIGGER IF EXISTS CRMSYNC_DELETE_posse|
                                        
                                        
                                        CREATE TRIGGER CRMSYNC_INSERT_posse BEFORE INSERT 
                                                                                    ON posse FOR EACH ROW
                                                                                    WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                                                                    BEGIN
                                                                                        INSERT OR IGNORE INTO controlesincronizacao 
                                                                                                (table_name, local_timestamp,local_synced) 
                                                                                            VALUES ('posse', datetime('now','localtime'),0);
                                                                                            
                                                                                        UPDATE controlesincronizacao
                                                                                            SET local_timestamp = datetime('now','localtime'),
                                                                                                local_synced = 0
                                                                                            WHERE table_name = 'posse';
                                                                                    END|
                                        
                                        DROP TRIGGER IF EXISTS CRMSYNC_UPDATE_posse|
                                        
                                        CREATE TRIGGER CRMSYNC_UPDATE_posse BEFORE UPDATE 
                                                                                    ON posse FOR EACH ROW
                                                                                    WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                                                                    BEGIN
                                                                                        UPDATE posse
                                                                                        SET UPDATED_AT = datetime('now','localtime'),
                                                                                            SYNCED=0
                                                                                        WHERE idposse = OLD.idposse;
                                        
                                                                                        INSERT OR IGNORE INTO controlesincronizacao 
                                                                                                (table_name, local_timestamp,local_synced) 
                                                                                            VALUES ('posse', datetime('now','localtime'),0);
                                                                                            
                                                                                        UPDATE controlesincronizacao
                                                                                            SET local_timestamp = datetime('now','localtime'),
                                                                                                local_synced = 0
                                                                                            WHERE table_name = 'posse';
                                                                                    END|
                                        
                                        DROP TRIGGER IF EXISTS CRMSYNC_DELETE_posse|
                                        
                                        CREATE TRIGGER CRMSYNC_DELETE_posse AFTER DELETE 
                                        ON posse FOR EACH ROW
                                        WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                             AND OLD.SYNCHRONIZATION_KEY IS NOT NULL
                                        BEGIN
                                            INSERT INTO DELETEDRECORD(SYNCHRONIZATION_KEY,TABLE_NAME,DELETED_AT) 
                                            VALUES (OLD.SYNCHRONIZATION_KEY,'posse',datetime('now','localtime'));
                                        END|");
                        }
                    }
                    catch { }

                    try
                    {
                        // cgc is NOT NULL in the recreated table. A source row with NULL cgc makes
                        // the copy-back INSERT fail, and ExecuteSQL rolls back, leaving
                        // pessoajuridica as it was with idpessoajuridicaseq included. The next
                        // call tries the rebuild again while the migration is still unrecorded.
                        oSQL.SQL = @"SELECT * FROM pragma_table_info('pessoajuridica') where name = 'idpessoajuridicaseq'";
                        // The list of copied columns is fixed. A column in the old table that is
                        // neither listed nor idpessoajuridicaseq would not survive the rebuild. A
                        // listed column the old table lacks makes the first CREATE TABLE AS fail,
                        // and the whole script rolls back.
                        if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count > 0)
                        {
                            // Same rebuild pattern as posse, this time removing
                            // idpessoajuridicaseq. CREATE TABLE AS keeps only the column data, not
                            // keys, defaults or foreign keys. That is why the table is recreated
                            // with its full definition before the rows are copied back. The
                            // indexes are recreated afterwards because DROP TABLE removed them
                            // with the table.
                            ExecuteSQL(@"CREATE TABLE pessoajuridica_temp AS
                                     SELECT idpessoajuridica, created_at, updated_at, versionsync, synchronization_key, synced, valorfaturamento,
                                      valorcapitalsocial, numerofuncionarios, datafundacao, numeroregistrojuntacomercial, dataregistrojuntacomercial, valorcapitalsubscrito, valorcapitalintegral, 
                                      nomefantasia, valorfaturamentoanual, tipocliente, cgc, idusuario, bloqueado, chaveerp, idregimetributario, idtipoorigemclienteoportunidade, 
                                      descoperadoracelular, descoperadoratelefone, idoperadoracelular, idoperadoratelefone, numerocelular, numerotelefone
                                      FROM pessoajuridica|


                                        DROP TABLE pessoajuridica|

                                    CREATE TABLE pessoajuridica (
                                        idpessoajuridica numeric(18,0) NOT NULL CONSTRAINT PK_pessoajuridica PRIMARY KEY,
                                        created_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                        updated_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                        versionsync integer NOT NULL DEFAULT (0),
                                        synchronization_key varchar(40) NULL,
                                        synced integer NOT NULL DEFAULT (0),
                                        valorfaturamento numeric(18,5) NULL,
                                        valorcapitalsocial numeric(18,5) NULL,
                                        numerofuncionarios numeric(10,0) NULL,
                                        datafundacao date NULL,
                                        numeroregistrojuntacomercial TEXT NULL,
                                        dataregistrojuntacomercial date NULL,
                                        valorcapitalsubscrito numeric(18,5) NULL,
                                        valorcapitalintegral numeric(18,5) NULL,
                                        nomefantasia TEXT NULL,
                                        valorfaturamentoanual numeric(18,5) NULL,
                                        tipocliente numeric(5,0) NULL,
                                        cgc TEXT NOT NULL,
                                        idusuario numeric(18,0) NULL,
                                        bloqueado numeric(5,0) NOT NULL DEFAULT (0),
                                        chaveerp TEXT NULL,
                                        idregimetributario numeric(18,0) NULL,
                                        idtipoorigemclienteoportunidade numeric(18,0) NULL, 
                                        descoperadoracelular text NULL, 
                                        descoperadoratelefone text NULL, 
                                        idoperadoracelular numeric(18,0) NULL, 
                                        idoperadoratelefone numeric(18,0) NULL, 
                                        numerocelular character varying(20) NULL, 
                                        numerotelefone character varying(20) NULL,
                                        CONSTRAINT FK_pessoajuridica_parceiro_idpessoajuridica FOREIGN KEY (idpessoajuridica) REFERENCES parceiro (idparceiro) ON DELETE RESTRICT,
                                        CONSTRAINT FK_pessoajuridica_regimetributario_idregimetributario FOREIGN KEY(idregimetributario) REFERENCES regimetributario(idregimetributario) ON DELETE RESTRICT,
                                        CONSTRAINT FK_pessoajuridica_usuario_idusuario FOREIGN KEY(idusuario) REFERENCES usuario(idusuario) ON DELETE RESTRICT)|
                                    
                        INSERT INTO pessoajuridica(idpessoajuridica, created_at, updated_at, versionsync, synchronization_key, synced, valorfaturamento,
                                      valorcapitalsocial, numerofuncionarios, datafundacao, numeroregistrojuntacomercial, dataregistrojuntacomercial, valorcapitalsubscrito, valorcapitalintegral, 
                                      nomefantasia, valorfaturamentoanual, tipocliente, cgc, idusuario, bloqueado, chaveerp, idregimetributario, idtipoorigemclienteoportunidade, 
                                      descoperadoracelular, descoperadoratelefone, idoperadoracelular, idoperadoratelefone, numerocelular, numerotelefone) 
                                  SELECT idpessoajuridica, created_at, updated_at, versionsync, synchronization_key, synced, valorfaturamento,
                                      valorcapitalsocial, numerofuncionarios, datafundacao, numeroregistrojuntacomercial, dataregistrojuntacomercial, valorcapitalsubscrito, valorcapitalintegral, 
                                      nomefantasia, valorfaturamentoanual, tipocliente, cgc, idusuario, bloqueado, chaveerp, idregimetributario, idtipoorigemclienteoportunidade, 
                                      descoperadoracelular, descoperadoratelefone, idoperadoracelular, idoperadoratelefone, numerocelular, numerotelefone
                                  FROM pessoajuridica_temp|


                        DROP TABLE pessoajuridica_temp|

                        CREATE INDEX IX_pessoajuridica_synchronization_key ON pessoajuridica (synchronization_key)|
                        CREATE INDEX IX_pessoajuridica_idregimetributario ON pessoajuridica(idregimetributario)|
                        CREATE INDEX IX_pessoajuridica_idusuario ON pessoajuridica (idusuario)|


                        DROP TRIGGER IF EXISTS CRMSYNC_INSERT_pessoajuridica|
                        
                        DROP TRIGGER IF EXISTS CRMSYNC_UPDATE_pessoajuridica|
                        
                        DROP TRIGGER IF EXISTS CRMSYNC_DELETE_pessoajuridica|

                        CREATE TRIGGER CRMSYNC_DELETE_pessoajuridica AFTER DELETE
                                        ON pessoajuridica FOR EACH ROW
                                        WHEN(select coalesce(transmisaofinalizada, true) from dcdbid)
                                             AND OLD.SYNCHRONIZATION_KEY IS NOT NULL
                                        BEGIN
                                            INSERT INTO DELETEDRECORD(SYNCHRONIZATION_KEY, TABLE_NAME, DELETED_AT)
                                            VALUES(OLD.SYNCHRONIZATION_KEY, 'pessoajuridica', datetime('now', 'localtime'));
                        END|

                                    CREATE TRIGGER CRMSYNC_INSERT_pessoajuridica BEFORE INSERT
                                            ON pessoajuridica FOR EACH ROW
                                            WHEN(select coalesce(transmisaofinalizada, true) from dcdbid)
                                            BEGIN

                                                INSERT OR IGNORE INTO controlesincronizacao
                                                        (table_name, local_timestamp, local_synced)
                                                    VALUES('pessoajuridica', datetime('now', 'localtime'), 0);

                        UPDATE controlesincronizacao
                                                    SET local_timestamp = datetime('now', 'localtime'),
                                                        local_synced = 0
                                                    WHERE table_name = 'pessoajuridica';

                        END|

                       CREATE TRIGGER CRMSYNC_UPDATE_pessoajuridica BEFORE UPDATE
                                            ON pessoajuridica FOR EACH ROW
                                            WHEN(select coalesce(transmisaofinalizada, true) from dcdbid)
                                            BEGIN

                                                UPDATE pessoajuridica
                                                SET UPDATED_AT = datetime('now', 'localtime'),
                                                    SYNCED = 0
                                                WHERE idpessoajuridica = OLD.idpessoajuridica;

                        INSERT OR IGNORE INTO controlesincronizacao
                                (table_name, local_timestamp, local_synced)
                                                    VALUES('pessoajuridica', datetime('now', 'localtime'), 0);

                        UPDATE controlesincronizacao
                                                    SET local_timestamp = datetime('now', 'localtime'),
                                                        local_synced = 0
                                                    WHERE table_name = 'pessoajuridica';

                        END|");
                        }
                    }
                    catch { }

                    try
                    {
                        // pessoafisicacomplementar is rebuilt before pessoafisica, the table its
                        // foreign key points at. ExecuteSQL turns foreign keys off first, so
                        // dropping and recreating either table does not trip over the reference
                        // between them.
                        oSQL.SQL = @"SELECT * FROM pragma_table_info('pessoafisicacomplementar') where name = 'idpessoafisicacomplementarseq'";
                        // The copy names thirteen columns, from idpessoafisica to operadora. If
                        // the old table lacks one of them, CREATE TABLE AS fails at once, and the
                        // rollback leaves the table and its sequence column untouched.
                        if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count > 0)
                        {
                            // Same rebuild pattern, removing idpessoafisicacomplementarseq. The
                            // primary key stays idpessoafisica, so each row still maps to one
                            // pessoafisica row.
                            ExecuteSQL(@"CREATE TABLE pessoafisicacomplementar_temp AS SELECT idpessoafisica, created_at, updated_at, versionsync, synchronization_key,
                                    synced, celular, datanascimentopai, datanascimentomae, idestadocivil, idoperadora, chaveerp, operadora
                                    FROM pessoafisicacomplementar|


                                        DROP TABLE pessoafisicacomplementar|


                                         CREATE TABLE pessoafisicacomplementar (
                                             idpessoafisica numeric(18,0) NOT NULL CONSTRAINT PK_pessoafisicacomplementar PRIMARY KEY,
                                             created_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                             updated_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                             versionsync integer NOT NULL DEFAULT (0),
                                             synchronization_key varchar(40) NULL,
                                             synced integer NOT NULL DEFAULT (0),
                                             celular TEXT NULL,
                                             datanascimentopai date NULL,
                                             datanascimentomae date NULL,
                                             idestadocivil numeric(18,0) NULL,
                                             idoperadora numeric(18,0) NULL,
                                             chaveerp TEXT NULL,
                                             operadora TEXT NULL,
                                             CONSTRAINT FK_pessoafisicacomplementar_estadocivil_idestadocivil FOREIGN KEY (idestadocivil) REFERENCES estadocivil (idestadocivil) ON DELETE RESTRICT,
                                             CONSTRAINT FK_pessoafisicacomplementar_pessoafisica_idpessoafisica FOREIGN KEY(idpessoafisica) REFERENCES pessoafisica(idpessoafisica) ON DELETE RESTRICT) |
                                       
                        INSERT INTO pessoafisicacomplementar(idpessoafisica, created_at, updated_at, versionsync, synchronization_key,
                                    synced, celular, datanascimentopai, datanascimentomae, idestadocivil, idoperadora, chaveerp, operadora) SELECT idpessoafisica, created_at, updated_at, versionsync, synchronization_key,
                                    synced, celular, datanascimentopai, datanascimentomae, idestadocivil, idoperadora, chaveerp, operadora FROM pessoafisicacomplementar_temp|


                        DROP TABLE pessoafisicacomplementar_temp|

  
                       CREATE INDEX IX_pessoafisicacomplementar_synchronization_key ON pessoafisicacomplementar (synchronization_key)|
                       CREATE INDEX IX_pessoafisicacomplementar_idestadocivil ON pessoafisicacomplementar (idestadocivil)|


                        DROP TRIGGER IF EXISTS CRMSYNC_INSERT_pessoafisicacomplementar|
                        
                        DROP TRIGGER IF EXISTS CRMSYNC_UPDATE_pessoafisicacomplementar|
                        
                        DROP TRIGGER IF EXISTS CRMSYNC_DELETE_pessoafisicacomplementar|

                                 CREATE TRIGGER CRMSYNC_DELETE_pessoafisicacomplementar AFTER DELETE
                                        ON pessoafisicacomplementar FOR EACH ROW
                                        WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                             AND OLD.SYNCHRONIZATION_KEY IS NOT NULL
                                        BEGIN
                                            INSERT INTO DELETEDRECORD(SYNCHRONIZATION_KEY,TABLE_NAME,DELETED_AT)
                                            VALUES (OLD.SYNCHRONIZATION_KEY,'pessoafisicacomplementar',datetime('now','localtime'));
                                        END|

                                        CREATE TRIGGER CRMSYNC_INSERT_pessoafisicacomplementar BEFORE INSERT
                                            ON pessoafisicacomplementar FOR EACH ROW
                                            WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                            BEGIN

                                                INSERT OR IGNORE INTO controlesincronizacao
                                                        (table_name, local_timestamp,local_synced)
                                                    VALUES ('pessoafisicacomplementar', datetime('now','localtime'),0);

                                                UPDATE controlesincronizacao
                                                    SET local_timestamp = datetime('now','localtime'),
                                                        local_synced = 0
                                                    WHERE table_name = 'pessoafisicacomplementar';

                                            END|

                                      CREATE TRIGGER CRMSYNC_UPDATE_pessoafisicacomplementar BEFORE UPDATE
                                            ON pessoafisicacomplementar FOR EACH ROW
                                            WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                            BEGIN

                                                UPDATE pessoafisicacomplementar
                                                SET UPDATED_AT = datetime('now','localtime'),
                                                    SYNCED=0
                                                WHERE idpessoafisica = OLD.idpessoafisica;

                                                
                                                INSERT OR IGNORE INTO controlesincronizacao
                                                        (table_name, local_timestamp,local_synced)
                                                    VALUES ('pessoafisicacomplementar', datetime('now','localtime'),0);

                                                UPDATE controlesincronizacao
                                                    SET local_timestamp = datetime('now','localtime'),
                                                        local_synced = 0
                                                    WHERE table_name = 'pessoafisicacomplementar';

                                            END|");
                        }
                    }
                    catch { }

                    // cpf is NOT NULL in the recreated table, just as cgc is for pessoajuridica. A
                    // source row with NULL cpf rolls the whole pessoafisica rebuild back.
                    try
                    {
                        oSQL.SQL = @"SELECT * FROM pragma_table_info('pessoafisica') where name = 'idpessoafisicaseq'";
                        // The update trigger in this script matches rows by IDPessoaFisica,
                        // written in mixed case. SQLite column names ignore case, so it refers to
                        // the same idpessoafisica column as the table definition.
                        if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count > 0)
                        {
                            // Same rebuild pattern, removing idpessoafisicaseq. All seven foreign
                            // keys are declared again, and six indexes are recreated after the
                            // copy.
                            ExecuteSQL(@"CREATE TABLE pessoafisica_temp AS SELECT idpessoafisica, created_at, updated_at, versionsync, synchronization_key, 
                                                 synced, numerodependentes, rendamensal, dataadmissaotrabalho, rg, cpf, fonetrabalho, localtrabalho,
                                                 empregador, orgaoexpedidor, dataexpedicao, datanascimento, nomepai, nomemae, sexo, 
                                                 pessoapoliticamenteexposta, idcidadenascimento, idusuario, bloqueado, chaveerp, hobby,
                                                 timefutebol, idoperadora, idoperadoracelular, ididioma, idtipoorigemclienteoportunidade,
                                                 idpaisnacionalidade, operadora, operadoracelular, idtimedefutebol FROM pessoafisica|

                        DROP TABLE pessoafisica|

                      
                             CREATE TABLE pessoafisica (
                                 idpessoafisica numeric(18,0) NOT NULL CONSTRAINT PK_pessoafisica PRIMARY KEY,
                                 created_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                 updated_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                 versionsync integer NOT NULL DEFAULT (0),
                                 synchronization_key varchar(40) NULL,
                                 synced integer NOT NULL DEFAULT (0),
                                 numerodependentes numeric(6,0) NULL,
                                 rendamensal numeric(18,5) NULL,
                                 dataadmissaotrabalho date NULL,
                                 rg TEXT NULL,
                                 cpf TEXT NOT NULL,
                                 fonetrabalho TEXT NULL,
                                 localtrabalho TEXT NULL,
                                 empregador numeric(5,0) NULL,
                                 orgaoexpedidor TEXT NULL,
                                 dataexpedicao date NULL,
                                 datanascimento date NULL,
                                 nomepai TEXT NULL,
                                 nomemae TEXT NULL,
                                 sexo numeric(5,0) NULL,
                                 pessoapoliticamenteexposta numeric(5,0) NULL,
                                 idcidadenascimento numeric(18,0) NULL,
                                 idusuario numeric(18,0) NULL,
                                 bloqueado numeric(5,0) NOT NULL DEFAULT (0),
                                 chaveerp TEXT NULL,
                                 hobby TEXT NULL,
                                 timefutebol TEXT NULL,
                                 idoperadora numeric(18,0) NULL,
                                 idoperadoracelular numeric(18,0) NULL,
                                 ididioma numeric(18,0) NULL,
                                 idtipoorigemclienteoportunidade numeric(18,0) NULL,
                                 idpaisnacionalidade numeric(18,0) NULL,
                                 operadora TEXT NULL,
                                 operadoracelular TEXT NULL, 
                                 idtimedefutebol bigint NULL,
                                 CONSTRAINT FK_pessoafisica_idioma_ididioma FOREIGN KEY (ididioma) REFERENCES idioma (ididioma) ON DELETE RESTRICT,
                                 CONSTRAINT FK_pessoafisica_tipoorigemclienteoportunidade_idtipoorigemclienteoportunidade FOREIGN KEY(idtipoorigemclienteoportunidade) REFERENCES tipoorigemclienteoportunidade(idtipoorigemclienteoportunidade) ON DELETE RESTRICT,
                                 CONSTRAINT FK_pessoafisica_parceiro_idpessoafisica FOREIGN KEY(idpessoafisica) REFERENCES parceiro(idparceiro) ON DELETE RESTRICT,
                                 CONSTRAINT FK_pessoafisica_usuario_idusuario FOREIGN KEY(idusuario) REFERENCES usuario(idusuario) ON DELETE RESTRICT,
                                 CONSTRAINT FK_pessoafisica_cidade_idcidadenascimento FOREIGN KEY(idcidadenascimento) REFERENCES cidade(idcidade) ON DELETE RESTRICT,
                                 CONSTRAINT FK_pessoafisica_pais_idpaisnacionalidade FOREIGN KEY(idpaisnacionalidade) REFERENCES pais(idpais) ON DELETE RESTRICT,
                                 CONSTRAINT FK_pessoafisica_timedefutebol_idtimedefutebol FOREIGN KEY(idtimedefutebol) REFERENCES timedefutebol(idtimedefutebol) ON DELETE RESTRICT) |
                             

                        INSERT INTO pessoafisica(idpessoafisica, created_at, updated_at, versionsync, synchronization_key, 
                                    synced, numerodependentes, rendamensal, dataadmissaotrabalho, rg, cpf, fonetrabalho, localtrabalho,
                                     empregador, orgaoexpedidor, dataexpedicao, datanascimento, nomepai, nomemae, sexo, 
                                    pessoapoliticamenteexposta, idcidadenascimento, idusuario, bloqueado, chaveerp, hobby,
                                     timefutebol, idoperadora, idoperadoracelular, ididioma, idtipoorigemclienteoportunidade,
                                     idpaisnacionalidade, operadora, operadoracelular, idtimedefutebol)
                                   
                                  SELECT idpessoafisica, created_at, updated_at, versionsync, synchronization_key, 
                                    synced, numerodependentes, rendamensal, dataadmissaotrabalho, rg, cpf, fonetrabalho, localtrabalho,
                                     empregador, orgaoexpedidor, dataexpedicao, datanascimento, nomepai, nomemae, sexo, 
                                    pessoapoliticamenteexposta, idcidadenascimento, idusuario, bloqueado, chaveerp, hobby,
                                     timefutebol, idoperadora, idoperadoracelular, ididioma, idtipoorigemclienteoportunidade,
                                     idpaisnacionalidade, operadora, operadoracelular, idtimedefutebol FROM pessoafisica_temp|


                                      DROP TABLE pessoafisica_temp|

                                      CREATE INDEX IX_pessoafisica_synchronization_key ON pessoafisica (synchronization_key)|
                                      CREATE INDEX IX_pessoafisica_idcidadenascimento ON pessoafisica (idcidadenascimento)|
                                      CREATE INDEX IX_pessoafisica_ididioma ON pessoafisica (ididioma)|
                                      CREATE INDEX IX_pessoafisica_idpaisnacionalidade ON pessoafisica (idpaisnacionalidade)|
                                      CREATE INDEX IX_pessoafisica_idtipoorigemclienteoportunidade ON pessoafisica (idtipoorigemclienteoportunidade)|
                                      CREATE INDEX IX_pessoafisica_idusuario ON pessoafisica (idusuario)|
                                      

                        DROP TRIGGER IF EXISTS CRMSYNC_INSERT_pessoafisica|
                        
                        DROP TRIGGER IF EXISTS CRMSYNC_UPDATE_pessoafisica|
                        
                        DROP TRIGGER IF EXISTS CRMSYNC_DELETE_pessoafisica|

                                      
                                      CREATE TRIGGER CRMSYNC_DELETE_pessoafisica AFTER DELETE 
                                        ON pessoafisica FOR EACH ROW
                                        WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                             AND OLD.SYNCHRONIZATION_KEY IS NOT NULL
                                        BEGIN
                                            INSERT INTO DELETEDRECORD(SYNCHRONIZATION_KEY,TABLE_NAME,DELETED_AT) 
                                            VALUES (OLD.SYNCHRONIZATION_KEY,'pessoafisica',datetime('now','localtime'));
                                        END|

                                     CREATE TRIGGER CRMSYNC_INSERT_pessoafisica BEFORE INSERT 
                                            ON pessoafisica FOR EACH ROW
                                            WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                            BEGIN
                                            
                                                INSERT OR IGNORE INTO controlesincronizacao 
                                                        (table_name, local_timestamp,local_synced) 
                                                    VALUES ('pessoafisica', datetime('now','localtime'),0);
                                                    
                                                UPDATE controlesincronizacao
                                                    SET local_timestamp = datetime('now','localtime'),
                                                        local_synced = 0
                                                    WHERE table_name = 'pessoafisica';

                                            END|

                                     CREATE TRIGGER CRMSYNC_UPDATE_pessoafisica BEFORE UPDATE 
                                            ON pessoafisica FOR EACH ROW
                                            WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                            BEGIN

                                                UPDATE pessoafisica
                                                SET UPDATED_AT = datetime('now','localtime'),
                                                    SYNCED=0
                                                WHERE IDPessoaFisica = OLD.IDPessoaFisica;

                                                INSERT OR IGNORE INTO controlesincronizacao 
                                                        (table_name, local_timestamp,local_synced) 
                                                    VALUES ('pessoafisica', datetime('now','localtime'),0);
                                                    
                                                UPDATE controlesincronizacao
                                                    SET local_timestamp = datetime('now','localtime'),
                                                        local_synced = 0
                                                    WHERE table_name = 'pessoafisica';

                                            END|");
                        }
                    }
                    catch { }

                    try
                    {
                        // arrendamento references vinculoimobiliario through its primary key, as
                        // posse does. With foreign keys off during the rebuild, the recreated key
                        // is not checked against existing parents while the rows are copied back.
                        oSQL.SQL = @"SELECT * FROM pragma_table_info('arrendamento') where name = 'idarrendamentoseq'";
                        // Once this rebuild commits, IDARRENDAMENTOSEQ no longer exists. The
                        // ARRENDAMENTO numbering step further down then throws on its SELECT, and
                        // its catch skips it on this and every later call.
                        if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count > 0)
                        {
                            // Same rebuild pattern, removing idarrendamentoseq while keeping each
                            // row's sync columns.
                            ExecuteSQL(@"CREATE TABLE arrendamento_temp AS SELECT idarrendamento, created_at, updated_at, versionsync, synchronization_key, synced, datatermino, chaveerp FROM arrendamento|

                                        DROP TABLE arrendamento|

                                           CREATE TABLE arrendamento (
                                               idarrendamento numeric(18,0) NOT NULL CONSTRAINT PK_arrendamento PRIMARY KEY,
                                               created_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                               updated_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                               versionsync integer NOT NULL DEFAULT (0),
                                               synchronization_key varchar(40) NULL,
                                               synced integer NOT NULL DEFAULT (0),
                                               datatermino date NULL,
                                               chaveerp TEXT NULL,
                                               CONSTRAINT FK_arrendamento_vinculoimobiliario_idarrendamento FOREIGN KEY (idarrendamento) REFERENCES vinculoimobiliario (idvinculoimobiliario) ON DELETE RESTRICT)|


                                        INSERT INTO arrendamento (idarrendamento, created_at, updated_at, versionsync, synchronization_key, synced, datatermino, chaveerp) SELECT idarrendamento, created_at, updated_at, versionsync, synchronization_key, synced, datatermino, chaveerp FROM arrendamento_temp|                                    
                                        
                                        DROP TABLE arrendamento_temp|

                                        CREATE INDEX IX_arrendamento_synchronization_key ON arrendamento (synchronization_key)|


                        DROP TRIGGER IF EXISTS CRMSYNC_INSERT_arrendamento|
                                                             
                        DROP TRIGGER IF EXISTS CRMSYNC_UPDATE_arrendamento|
                                                            
                        DROP TRIGGER IF EXISTS CRMSYNC_DELETE_arrendamento|


                                  CREATE TRIGGER CRMSYNC_DELETE_arrendamento AFTER DELETE
                                        ON arrendamento FOR EACH ROW
                                        WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                             AND OLD.SYNCHRONIZATION_KEY IS NOT NULL
                                        BEGIN
                                            INSERT INTO DELETEDRECORD(SYNCHRONIZATION_KEY,TABLE_NAME,DELETED_AT)
                                            VALUES (OLD.SYNCHRONIZATION_KEY,'arrendamento',datetime('now','localtime'));
                                        END|


                                     CREATE TRIGGER CRMSYNC_INSERT_arrendamento BEFORE INSERT
                                            ON arrendamento FOR EACH ROW
                                            WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                            BEGIN

                                                INSERT OR IGNORE INTO controlesincronizacao
                                                        (table_name, local_timestamp,local_synced)
                                                    VALUES ('arrendamento', datetime('now','localtime'),0);

                                                UPDATE controlesincronizacao
                                                    SET local_timestamp = datetime('now','localtime'),
                                                        local_synced = 0
                                                    WHERE table_name = 'arrendamento';

                                            END|

                                      CREATE TRIGGER CRMSYNC_UPDATE_arrendamento BEFORE UPDATE
                                            ON arrendamento FOR EACH ROW
                                            WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                            BEGIN

                                                UPDATE arrendamento
                                                SET UPDATED_AT = datetime('now','localtime'),
                                                    SYNCED=0
                                                WHERE idarrendamento = OLD.idarrendamento;

                                                INSERT OR IGNORE INTO controlesincronizacao
                                                        (table_name, local_timestamp,local_synced)
                                                    VALUES ('arrendamento', datetime('now','localtime'),0);

                                                UPDATE controlesincronizacao
                                                    SET local_timestamp = datetime('now','localtime'),
                                                        local_synced = 0
                                                    WHERE table_name = 'arrendamento';

                                            END|");
                        }
                    }
                    catch { }
                }


                // Gives every unsent pessoafisica row that still has sequence 0 the next ID from
                // the controller. A row counts as unsent when it has no synchronization key or is
                // not yet synced. The same filter is repeated in the UPDATE so a row already
                // numbered is never renumbered. If the IDPESSOAFISICASEQ column does not exist,
                // the SELECT fails and the catch skips this block.
                try
                {
                    oSQL.SQL = @"SELECT IDPESSOAFISICA AS ValorLong FROM PESSOAFISICA WHERE (SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0) AND IDPESSOAFISICASEQ = 0";
                    // ValorLong is the EntidadeGenerica property the primary key is aliased to, so
                    // item.ValorLong below identifies the row to update.
                    List<EntidadeGenerica> entidades = await oSQL.OpenAsync<EntidadeGenerica>();
                    // A row whose IDPESSOAFISICASEQ is NULL is not selected, because NULL = 0 is
                    // not true. Only an explicit 0 counts as unnumbered.
                    if (entidades.Count > 0)
                    {
                        // Example: two pending rows with keys 40 and 41, with GetNextID returning
                        // 100 and then 101, end with IDPESSOAFISICASEQ 100 and 101. Rows are
                        // numbered in the order the SELECT returned them.
                        foreach (EntidadeGenerica item in entidades)
                        {
                            // GetNextID is called once per row, so ten pending rows consume ten
                            // consecutive IDs. The result is narrowed to int before being written.
                            int newCod = (int)Controller.GetNextID("PESSOAFISICA", "", null, TransactionDB);
                            // The ID and key are numeric values formatted straight into the
                            // statement text, and the statement is rebuilt for every row.
                            oSQL.SQL = $"UPDATE PESSOAFISICA SET IDPESSOAFISICASEQ = {newCod} WHERE (SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0) AND IDPESSOAFISICASEQ = 0 AND IDPESSOAFISICA = {item.ValorLong}";
                            // The UPDATE repeats the SELECT's filter. If the row no longer
                            // qualifies, for example because it was numbered after the SELECT ran,
                            // the UPDATE matches nothing and the ID drawn for it is left unused.
                            // An exception on any row ends the loop, and the catch skips the rows
                            // that remain.
                            oSQL.ExecSQL();
                        }
                    }
                }
                catch { }

                // Same numbering as for pessoafisica, applied to unsent posse rows whose
                // IDPOSSESEQ is 0.
                try
                {
                    // If the posse rebuild earlier in this call removed IDPOSSESEQ, this SELECT
                    // throws and the catch skips numbering for posse.
                    oSQL.SQL = @"SELECT IDPOSSE AS ValorLong FROM POSSE WHERE (SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0) AND IDPOSSESEQ = 0";
                    List<EntidadeGenerica> entidades = await oSQL.OpenAsync<EntidadeGenerica>();
                    if (entidades.Count > 0)
                    {
                        foreach (EntidadeGenerica item in entidades)
                        {
                            // The sequence name passed to GetNextID changes with the table: POSSE
                            // here, ARRENDAMENTO below, and PESSOAFISICA for the three person
                            // tables.
                            int newCod = (int)Controller.GetNextID("POSSE", "", null, TransactionDB);
                            oSQL.SQL = $"UPDATE POSSE SET IDPOSSESEQ = {newCod} WHERE (SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0) AND IDPOSSESEQ = 0 AND IDPOSSE = {item.ValorLong}";
                            oSQL.ExecSQL();
                        }
                    }
                }
                catch { }

                // Same numbering, applied to unsent arrendamento rows whose IDARRENDAMENTOSEQ is
                // 0.
                try
                {
                    // The SELECT has no ORDER BY, so rows are numbered in whatever order SQLite
                    // returns them. Which arrendamento row receives the lower number is not fixed.
                    oSQL.SQL = @"SELECT IDARRENDAMENTO AS ValorLong FROM ARRENDAMENTO WHERE (SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0) AND IDARRENDAMENTOSEQ = 0";
                    List<EntidadeGenerica> entidades = await oSQL.OpenAsync<EntidadeGenerica>();
                    if (entidades.Count > 0)
                    {
                        foreach (EntidadeGenerica item in entidades)
                        {
                            int newCod = (int)Controller.GetNextID("ARRENDAMENTO", "", null, TransactionDB);
                            oSQL.SQL = $"UPDATE ARRENDAMENTO SET IDARRENDAMENTOSEQ = {newCod} WHERE (SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0) AND IDARRENDAMENTOSEQ = 0 AND IDARRENDAMENTO = {item.ValorLong}";
                            oSQL.ExecSQL();
                        }
                    }
                }
                catch { }

                // Same numbering for pessoafisicacomplementar. IDs are drawn from the
                // "PESSOAFISICA" sequence and rows are matched by IDPESSOAFISICA, its key.
                try
                {
                    // This block fills only rows whose sequence is still 0. The block after it can
                    // then give some of the same rows another number, so a complementar row can
                    // consume two IDs in one call.
                    oSQL.SQL = @"SELECT IDPESSOAFISICA AS ValorLong FROM PESSOAFISICACOMPLEMENTAR WHERE (SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0)  AND IDPESSOAFISICACOMPLEMENTARSEQ = 0";
                    List<EntidadeGenerica> entidades = await oSQL.OpenAsync<EntidadeGenerica>();
                    if (entidades.Count > 0)
                    {
                        foreach (EntidadeGenerica item in entidades)
                        {
                            int newCod = (int)Controller.GetNextID("PESSOAFISICA", "", null, TransactionDB);
                            oSQL.SQL = $"UPDATE PESSOAFISICACOMPLEMENTAR SET IDPESSOAFISICACOMPLEMENTARSEQ = {newCod} WHERE (SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0) AND IDPESSOAFISICACOMPLEMENTARSEQ = 0 AND IDPESSOAFISICA = {item.ValorLong}";
                            oSQL.ExecSQL();
                        }
                    }
                }
                catch { }

                // Same numbering for pessoajuridica, matched by IDPESSOAJURIDICA. IDs are drawn
                // from the "PESSOAFISICA" sequence.
                try
                {
                    // The OR filter picks a row that has a key but synced = 0, as well as a row
                    // with no key at all. Both count as not yet sent here.
                    oSQL.SQL = @"SELECT IDPESSOAJURIDICA AS ValorLong FROM PESSOAJURIDICA WHERE (SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0)  AND IDPESSOAJURIDICASEQ = 0";
                    List<EntidadeGenerica> entidades = await oSQL.OpenAsync<EntidadeGenerica>();
                    if (entidades.Count > 0)
                    {
                        foreach (EntidadeGenerica item in entidades)
                        {
                            int newCod = (int)Controller.GetNextID("PESSOAFISICA", "", null, TransactionDB);
                            oSQL.SQL = $"UPDATE PESSOAJURIDICA SET IDPESSOAJURIDICASEQ = {newCod} WHERE (SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0) AND IDPESSOAJURIDICASEQ = 0 AND IDPESSOAJURIDICA = {item.ValorLong}";
                            oSQL.ExecSQL();
                        }
                    }
                }
                catch { }


                // Renumbers pessoafisicacomplementar rows that have never been sent, meaning no
                // key and synced=0, even when they already carry a sequence above 0. Because it
                // runs after the block above, rows numbered there with a NULL key are numbered
                // again here. The UPDATE's "> -1" also matches 0, so its filter is wider than the
                // SELECT's "> 0".
                try
                {
                    // Unlike the blocks above, this uses AND: only rows with no key and synced=0
                    // are picked.
                    oSQL.SQL = @"SELECT IDPESSOAFISICA AS ValorLong FROM PESSOAFISICACOMPLEMENTAR WHERE SYNCHRONIZATION_KEY IS NULL AND SYNCED = 0 AND IDPESSOAFISICACOMPLEMENTARSEQ > 0";
                    // Example: a row with no key, synced = 0 and IDPESSOAFISICACOMPLEMENTARSEQ = 7
                    // is picked and gets a fresh number. A row with a key and synced = 0 is not
                    // picked, even though the earlier block's OR filter treated it as unsent.
                    List<EntidadeGenerica> entidades = await oSQL.OpenAsync<EntidadeGenerica>();
                    if (entidades.Count > 0)
                    {
                        foreach (EntidadeGenerica item in entidades)
                        {
                            int newCod = (int)Controller.GetNextID("PESSOAFISICA", "", null, TransactionDB);
                            // Each fresh number is drawn before its UPDATE runs, so every selected
                            // row consumes one ID even if the UPDATE then matches nothing.
                            oSQL.SQL = $"UPDATE PESSOAFISICACOMPLEMENTAR SET IDPESSOAFISICACOMPLEMENTARSEQ = {newCod} WHERE " +
                                $" SYNCHRONIZATION_KEY IS NULL AND SYNCED = 0 AND IDPESSOAFISICACOMPLEMENTARSEQ > -1 AND IDPESSOAFISICA = {item.ValorLong}";
                            oSQL.ExecSQL();
                        }
                    }
                }
                catch { }
                // idplantiocolheita, semente, datahoracadastro and idusuariocadastro are NOT NULL
                // without defaults in the recreated table. A source row with NULL in any of them
                // makes the copy-back fail, and the whole rebuild rolls back.
                try
                {
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('PLANTIOCOLHEITACOMPLEMENTO') where name = 'irrigado'";
                    // Unlike the four rebuilds above, this one is not gated by the migration
                    // history and runs on every call while irrigado is absent. Once the rebuild
                    // commits, irrigado exists and later calls stop at the probe.
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        // Rebuilds plantiocolheitacomplemento when the irrigado column is missing,
                        // adding irrigado and possuiseguro. The sync columns (synchronization_key,
                        // synced, versionsync, timestamps) are copied as well, so each row keeps
                        // its sync state. The new irrigado and possuiseguro are NULL for every
                        // copied row.
                        ExecuteSQL(@"CREATE TABLE plantiocolheitacomplemento_temp AS 
                                 SELECT IDPLANTIOCOLHEITACOMPLEMENTO, CREATED_AT, UPDATED_AT, VERSIONSYNC, SYNCHRONIZATION_KEY, SYNCED, IDPLANTIOCOLHEITA, IDSTAND, DATASEMEADURA, IDESTAGIO, SEMENTE, SEMENTESPORMETRO, PLANTASPORMETRO, DATAFLORADA, SEMEADURA, ESPACAMENTOLINHA, DATAHORACADASTRO, IDUSUARIOCADASTRO
                                 FROM PLANTIOCOLHEITACOMPLEMENTO|
                                 
                                 
                                 DROP TABLE plantiocolheitacomplemento|
                                 
                                 
                                 CREATE TABLE plantiocolheitacomplemento (
                                     idplantiocolheitacomplemento bigint NOT NULL CONSTRAINT PK_plantiocolheitacomplemento PRIMARY KEY,
                                     created_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                     updated_at timestamp without time zone NOT NULL DEFAULT (datetime('now','localtime')),
                                     versionsync integer NOT NULL DEFAULT (0),
                                     synchronization_key varchar(40) NULL,
                                     synced integer NOT NULL DEFAULT (0),
                                     idplantiocolheita bigint NOT NULL,
                                     idstand bigint NULL,
                                     datasemeadura date NULL,
                                     idestagio bigint NULL,
                                     semente numeric(5,0) NOT NULL,
                                     sementespormetro numeric(15,2) NULL,
                                     plantaspormetro numeric(15,2) NULL,
                                     dataflorada date NULL,
                                     semeadura numeric(15,2) NULL,
                                     espacamentolinha numeric(15,2) NULL,
                                     datahoracadastro timestamp with time zone NOT NULL,
                                     idusuariocadastro numeric(18,0) NOT NULL,
                                     irrigado numeric(5,0) NULL,
                                     possuiseguro numeric(5,0) NULL,
                                     CONSTRAINT FK_plantiocolheitacomplemento_estagio_idestagio FOREIGN KEY (idestagio) REFERENCES estagio (idestagio) ON DELETE RESTRICT,
                                     CONSTRAINT FK_plantiocolheitacomplemento_plantiocolheita_idplantiocolheita FOREIGN KEY (idplantiocolheita) REFERENCES plantiocolheita (idplantiocolheita) ON DELETE RESTRICT,
                                     CONSTRAINT FK_plantiocolheitacomplemento_stand_idstand FOREIGN KEY (idstand) REFERENCES stand (idstand) ON DELETE RESTRICT,
                                     CONSTRAINT FK_plantiocolheitacomplemento_usuario_idusuariocadastro FOREIGN KEY (idusuariocadastro) REFERENCES usuario (idusuario) ON DELETE RESTRICT
                                 )|
                                 
                                 
                                 INSERT INTO plantiocolheitacomplemento (IDPLANTIOCOLHEITACOMPLEMENTO, CREATED_AT, UPDATED_AT, VERSIONSYNC, SYNCHRONIZATION_KEY, SYNCED, IDPLANTIOCOLHEITA, IDSTAND, DATASEMEADURA, IDESTAGIO, SEMENTE, SEMENTESPORMETRO, PLANTASPORMETRO, DATAFLORADA, SEMEADURA, ESPACAMENTOLINHA, DATAHORACADASTRO, IDUSUARIOCADASTRO) 
                                 SELECT IDPLANTIOCOLHEITACOMPLEMENTO, CREATED_AT, UPDATED_AT, VERSIONSYNC, SYNCHRONIZATION_KEY, SYNCED, IDPLANTIOCOLHEITA, IDSTAND, DATASEMEADURA, IDESTAGIO, SEMENTE, SEMENTESPORMETRO, PLANTASPORMETRO, DATAFLORADA, SEMEADURA, ESPACAMENTOLINHA, DATAHORACADASTRO, IDUSUARIOCADASTRO FROM plantiocolheitacomplemento_temp|
                                 
                                 
                                 DROP TABLE plantiocolheitacomplemento_temp|
                                 
                                 
                                 CREATE INDEX IX_plantiocolheitacomplemento_idestagio ON plantiocolheitacomplemento (idestagio)|     
                                 CREATE INDEX IX_plantiocolheitacomplemento_idplantiocolheita ON plantiocolheitacomplemento (idplantiocolheita)|
                                 CREATE INDEX IX_plantiocolheitacomplemento_idstand ON plantiocolheitacomplemento (idstand)|
                                 CREATE INDEX IX_plantiocolheitacomplemento_idusuariocadastro ON plantiocolheitacomplemento (idusuariocadastro)|
                                 CREATE INDEX IX_plantiocolheitacomplemento_synchronization_key ON plantiocolheitacomplemento (synchronization_key)|
                                 CREATE INDEX IX_plantiocolheitacomplemento_updated_at ON plantiocolheitacomplemento (updated_at)|

                                 DROP TRIGGER IF EXISTS CRMSYNC_INSERT_plantiocolheitacomplemento|                                
                                 DROP TRIGGER IF EXISTS CRMSYNC_UPDATE_plantiocolheitacomplemento|                                 
                                 DROP TRIGGER IF EXISTS CRMSYNC_DELETE_plantiocolheitacomplemento|                                 
                                 DROP TRIGGER IF EXISTS CRMSYNC_INSERT_plantiocolheitacomplemento|
                                 
                                 CREATE TRIGGER CRMSYNC_INSERT_plantiocolheitacomplemento BEFORE INSERT 
                                                                             ON plantiocolheitacomplemento FOR EACH ROW
                                                                             WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                                                             BEGIN
                                                                                 INSERT OR IGNORE INTO controlesincronizacao 
                                                                                         (table_name, local_timestamp,local_synced) 
                                                                                     VALUES ('plantiocolheitacomplemento', datetime('now','localtime'),0);
                                                                                     
                                                                                 UPDATE controlesincronizacao
                                                                                     SET local_timestamp = datetime('now','localtime'),
                                                                                         local_synced = 0
                                                                                     WHERE table_name = 'plantiocolheitacomplemento';
                                                                             END|
                                 
                                 DROP TRIGGER IF EXISTS CRMSYNC_UPDATE_plantiocolheitacomplemento|
                                 
                                 CREATE TRIGGER CRMSYNC_UPDATE_plantiocolheitacomplemento BEFORE UPDATE 
                                                                             ON plantiocolheitacomplemento FOR EACH ROW
                                                                             WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                                                             BEGIN
                                                                                 UPDATE plantiocolheitacomplemento
                                                                                 SET UPDATED_AT = datetime('now','localtime'),
                                                                                     SYNCED=0
                                                                                 WHERE idplantiocolheitacomplemento = OLD.idplantiocolheitacomplemento;
                                 
                                                                                 INSERT OR IGNORE INTO controlesincronizacao 
                                                                                         (table_name, local_timestamp,local_synced) 
                                                                                     VALUES ('plantiocolheitacomplemento', datetime('now','localtime'),0);
                                                                                     
                                                                                 UPDATE controlesincronizacao
                                                                                     SET local_timestamp = datetime('now','localtime'),
                                                                                         local_synced = 0
                                                                                     WHERE table_name = 'plantiocolheitacomplemento';
                                                                             END|
                                 
                                 DROP TRIGGER IF EXISTS CRMSYNC_DELETE_plantiocolheitacomplemento|
                                 
                                 CREATE TRIGGER CRMSYNC_DELETE_plantiocolheitacomplemento AFTER DELETE 
                                                                         ON plantiocolheitacomplemento FOR EACH ROW
                                                                         WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                                                              AND OLD.SYNCHRONIZATION_KEY IS NOT NULL
                                                                         BEGIN
                                                                             INSERT INTO DELETEDRECORD(SYNCHRONIZATION_KEY,TABLE_NAME,DELETED_AT) 
                                                                             VALUES (OLD.SYNCHRONIZATION_KEY,'plantiocolheitacomplemento',datetime('now','localtime'));
                                        END|");
                    }
                }
                catch { }


                try
                {
                    // pvpedido gets one more text column here, outside both migration gates, so it
                    // is added whatever migrations are recorded.
                    oSQL.SQL = @"SELECT * FROM pragma_table_info('pvpedido') where name = 'informacoescomplementaresdanotafiscal'";
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                    {
                        // text NULL leaves existing orders with no value and imposes no length
                        // limit on later ones.
                        oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN informacoescomplementaresdanotafiscal text NULL;";

                        oSQL.ExecSQL();
                    }
                }
                catch { }

                // Adds the order sync and exchange columns only when migration
                // 20220712181220_V97_5 is recorded and pvpedido still lacks created_at. Each ALTER
                // has its own try, so a column that already exists does not stop the others being
                // added.
                try
                {
                    // The earlier migration query is unguarded and would already have ended the
                    // method if __EFMIGRATIONSHISTORY were missing. Reaching this point means the
                    // table exists, and this outer catch covers other failures in the probes.
                    oSQL.SQL = @"SELECT MIGRATIONID FROM __EFMIGRATIONSHISTORY WHERE MIGRATIONID = '20220712181220_V97_5'";
                    // This gate is the reverse of the rebuild gate: here the migration must be
                    // recorded for anything to happen.
                    if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count > 0)
                    {
                        // created_at stands for the whole group. Example: a pvpedido that already
                        // has created_at but lacks valorcotacao gets nothing here, because this
                        // probe skips every ALTER below.
                        oSQL.SQL = @"SELECT * FROM pragma_table_info('pvpedido') where name = 'created_at'";
                        if ((await oSQL.OpenAsync<EntidadeGenerica>()).Count == 0)
                        {
                            try
                            {
                                // SQLite's ADD COLUMN cannot use a non-constant default such as
                                // datetime('now'), so created_at is added as nullable and existing
                                // rows get NULL.
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN created_at timestamp without time zone;";
                                // A failure here is absorbed on its own. The remaining sixteen
                                // columns in the group still each get an attempt.
                                oSQL.ExecSQL();
                            }
                            catch { }

                            // Existing orders take synced = 0 from the default, the same starting
                            // value the rebuilt tables above give to new rows.
                            try
                            {
                                // SQLite's ADD COLUMN rejects NOT NULL without a non-NULL default.
                                // That is why every NOT NULL column added here carries DEFAULT(0),
                                // which existing rows then receive.
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN synced integer NOT NULL DEFAULT(0);";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                // synchronization_key uses varchar(40) NULL, the same declaration
                                // as in the rebuilt tables, and existing orders start with no key.
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN synchronization_key varchar(40) NULL;";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                // updated_at is added nullable with no default. In the rebuilt
                                // tables it is NOT NULL with a local-time default, but here
                                // existing orders read NULL.
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN updated_at timestamp without time zone";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                // versionsync matches the rebuilt tables' NOT NULL DEFAULT(0), so
                                // existing orders read 0 in it.
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN versionsync integer NOT NULL DEFAULT(0);";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN hipoteca text null;";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                // The six id columns from idcanaldedistribuicao to idtipoparceiro
                                // are plain bigint NULL with no REFERENCES. The database does not
                                // check them against any other table.
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN idcanaldedistribuicao bigint NULL;";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN idgrupodecompra bigint NULL;";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN idorganizacaodevendas bigint NULL;";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN idsetordeatividades bigint NULL;";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN idtabeladecambio bigint NULL;";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN idtipoparceiro bigint NULL;";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN repique numeric(5,0) NULL;";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                // valorbrutoprodutoagricolatroca is nullable, so existing orders
                                // read NULL in it, whereas valortotalliquidocambio just below
                                // reads 0.
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN valorbrutoprodutoagricolatroca numeric(36,18) NULL;";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                // Existing orders get 0 here, not NULL, because the column is NOT
                                // NULL.
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN valortotalliquidocambio numeric(36,18) NOT NULL DEFAULT(0);";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                // valorcotacao and datacotacao close the group. Like the rest,
                                // each is attempted even if an earlier ALTER in the group failed.
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN valorcotacao numeric(36,18) NULL;";
                                oSQL.ExecSQL();
                            }
                            catch { }

                            try
                            {
                                oSQL.SQL = @"ALTER TABLE pvpedido ADD COLUMN datacotacao date NULL;";
                                oSQL.ExecSQL();
                            }
                            catch { }
                        }
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Marks usuario, usuariohierarquia and configuracoes as already synced in
        /// CONTROLESINCRONIZACAO so they are not reported as local changes. The list is refilled
        /// first so the IN clause is never empty.
        /// </summary>
        public void ignoredTypes()
        {
            // The refill runs on every call. The UPDATE below therefore works from these three
            // names rather than from whatever other code last left in the shared static list.
            TableListignored();
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The list entries already carry their quotes, so the join yields IN
                // ('usuario','usuariohierarquia','configuracoes'). A table without a
                // controlesincronizacao row is left unchanged.
                oSQL.SQL = $"UPDATE CONTROLESINCRONIZACAO SET local_synced = 1 WHERE table_name IN ({ string.Join(",", TableList)})";
                // The names are joined straight into the SQL text, not passed as parameters; this
                // works because each list entry already carries its quotes. local_synced becomes 1
                // whatever its previous value was.
                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Runs a '|'-separated script as one transaction with foreign keys off. It is used for the
        /// table rebuilds. It opens its own query object on the same TransactionDB as the caller.
        /// </summary>
        private void ExecuteSQL(string sql)
        {
            // Statements are separated by '|' rather than ';' because the trigger bodies hold
            // several ';'-terminated statements that must reach SQLite as one command. A literal
            // '|' anywhere in the SQL text would cut a statement in two.
            string[] commands = sql.Split('|');
            // The query object is created on TransactionDB, the same object whose transaction is
            // begun and committed below. Every fragment therefore runs against the object that
            // owns that transaction.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // The foreign-key switch is set before BeginTransaction because SQLite ignores a
                // foreign_keys change made inside an open transaction. Without it, dropping and
                // recreating a table that other rows point at, or that points at parents, could
                // fail partway through the copy. Keep this order if the method changes.
                TransactionDB.PRAGMAForeignKeys = 0;
                TransactionDB.BeginTransaction();
                try
                {
                    // Fragments run in script order. In each rebuild the triggers are created only
                    // after the rows are copied back, so the copy does not fire the insert trigger
                    // or touch controlesincronizacao. Moving trigger creation above the INSERT
                    // would change that.
                    foreach (string command in commands)
                    {
                        // Whitespace-only fragments are skipped. The text after the last '|' and
                        // the blank lines between '|' separators would otherwise be sent as empty
                        // commands.
                        if (!string.IsNullOrEmpty(command.Trim()))
                        {
                            oSQL.SQL = command;
                            // An exception from any fragment leaves the loop at once. Later
                            // fragments, such as the DROP of the temp table, never run, and the
                            // rollback undoes the ones that already ran, table drops and creates
                            // included.
                            oSQL.ExecSQL();
                        }
                    }
                    // Commit happens only after every fragment has run. This is what lets the
                    // drop/recreate/copy sequence act as one unit.
                    TransactionDB.Commit();
                }
                catch (Exception)
                {
                    // Any failing statement rolls back the whole batch, so a rebuilt table is
                    // either fully replaced with its data, indexes and triggers, or left exactly
                    // as it was. The exception is not rethrown, so the caller carries on as if the
                    // step had finished.
                    TransactionDB.Rollback();
                }
            }
        }
        /// <summary>
        /// TableList is static, so it is shared by every instance and every thread using this
        /// class.
        /// </summary>
        public static List<string> TableList = new List<string> { };

        /// <summary>
        /// Clears the list before refilling it, so repeated calls keep exactly three entries
        /// instead of appending duplicates.
        /// </summary>
        public static void TableListignored()
        {
            TableList.Clear(); 
            // Each entry carries its own single quotes because ignoredTypes joins them straight
            // into SQL. A table added here must be written the same way, quotes included.
            TableList.Add("'usuario'");
            TableList.Add("'usuariohierarquia'");
            TableList.Add("'configuracoes'");
        }
    }
}
