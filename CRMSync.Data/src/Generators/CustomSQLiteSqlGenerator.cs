/*
 * Generates SQLite migration SQL and keeps a sample SQLite database file in step with it. Each
 * Generate override notes how many commands the builder already holds, emits its SQL, then runs
 * only the newly added commands against the sample database through
 * ExecuteCommandListFromOperation. Column, key and foreign-key changes, which SQLite's ALTER TABLE
 * cannot express here, rebuild the table. The rebuild reads the table's current CREATE TABLE and
 * index SQL back from that same file, edits the text, and copies the rows through a "_temp" table.
 * Because every operation reads the schema left by the one before it, the sample file must match
 * the schema as it stood before the first operation, and operations must run in migration order.
 * Tables that have a "synced" column also get insert, update and delete triggers, which are
 * recreated whenever a rebuild drops them.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace CRMSync.Data.Generators
{
    /// <summary>
    /// Classe responsável por gerenciar as operações de alteração de estrutura de tabelas do SQLite no EntityFramework
    /// http://sqlite.org/faq.html#q11
    /// </summary>
    public class CustomSQLiteSqlGenerator : SqliteMigrationsSqlGenerator
    {
        #region Consts

        /// <summary>
        /// Trigger names are built as PREFIX_table, for example CRMSYNC_INSERT_pedido.
        /// DropAllSynchronizationTriggers and the three Generate*Trigger methods use the same
        /// format, so a drop always names the trigger that was created.
        /// </summary>
        private const string INSERT_TRIGGER_PREFIX = "CRMSYNC_INSERT";
        private const string UPDATE_TRIGGER_PREFIX = "CRMSYNC_UPDATE";
        private const string DELETE_TRIGGER_PREFIX = "CRMSYNC_DELETE";

        /// <summary>
        /// Values of the "type" column in sqlite_master that
        /// GetCreateTableCommandAndIndexesFromTable acts on. Rows of any other type, such as
        /// triggers, are read but ignored.
        /// </summary>
        private const string TYPE_TABLE = "table";
        private const string TYPE_INDEX = "index";

        #endregion Consts

        #region Properties

        /// <summary>
        /// Resolved against the process's current directory each time it is read, going two levels
        /// up and then into Migrations/Migrations/DatabaseSample. All helpers below open this one
        /// file. The readers open it read-only. The executor uses the default read-write mode,
        /// which creates the file if it is missing.
        /// </summary>
        private static string DATABASESAMPLE_PATH => Path.Combine(Environment.CurrentDirectory, "..", "..", "Migrations", "Migrations", "DatabaseSample", "migration_temp.db");

        #endregion Properties

        #region Construtor

        /// <summary>
        /// Holds no state of its own. Everything shared between operations lives in the sample
        /// database file at DATABASESAMPLE_PATH.
        /// </summary>
        public CustomSQLiteSqlGenerator(MigrationsSqlGeneratorDependencies dependencies, IRelationalAnnotationProvider migrationsAnnotations) : base(dependencies, migrationsAnnotations)
        {
        }

        #endregion Construtor

        #region Overrides

        /// <summary>
        /// Takes one of two paths. A column whose default SQL is exactly
        /// datetime('now','localtime') is added by rebuilding the table, because SQLite's ADD
        /// COLUMN does not accept a parenthesised expression default. Any other column goes through
        /// the base ADD COLUMN.
        /// </summary>
        protected override void Generate(AddColumnOperation operation, IModel model, MigrationCommandListBuilder builder, bool terminate = true)
        {
            // ToList fixes the count before anything is emitted. The later lazy query over the
            // builder is compared against this count to find the commands this operation added.
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            // Ordinal, case-sensitive comparison, so a default written with different spacing or
            // case takes the base path instead.
            if (string.Equals("datetime('now','localtime')", operation.DefaultValueSql))
            {
                var table = operation.Table;
                var tempTable = $"{operation.Table}_temp";

                // Looks the table up in the target model. First throws if no entity type maps to
                // this table name, and that happens before any SQL is emitted.
                var entityType = model.GetEntityTypes().First(e => e.Relational().TableName.Equals(table));
                var properties = entityType.GetProperties();

                // Read from the sample database before the new column exists. The copy out to the
                // temp table and the copy back therefore leave the new column out, and it is
                // filled by its default.
                GetColumnsFromTable(operation.Table, out var columns);
                GetCreateTableCommandAndIndexesFromTable(table, out var createTableCommand, out var indexes);

                // Declared NOT NULL with the default, so each row copied back receives the local
                // time at which it was inserted, for example "criado" TEXT NOT NULL DEFAULT
                // (datetime('now','localtime')).
                var newColumn = $"\"{operation.Name}\" {operation.ColumnType} NOT NULL DEFAULT ({operation.DefaultValueSql})";
                // Multiline match of a "(" at the end of a line, which is the opening of the
                // column list in the stored CREATE TABLE text. The new column is inserted as the
                // first definition, so CREATE TABLE "x" ( followed by "id" ... becomes CREATE
                // TABLE "x" ( followed by the new column, a comma, and then "id" .... If no line
                // ends in "(", the text is left unchanged.
                createTableCommand = Regex.Replace(createTableCommand, @"\(\r?\n?$", $"(\r\n    {newColumn},", RegexOptions.Multiline);

                // Foreign-key enforcement is switched off so that dropping and recreating the
                // table does not trip the constraints of tables that reference it.
                var commandList = new List<string>();
                commandList.Add("PRAGMA foreign_keys = 0;");
                // CREATE TABLE ... AS SELECT copies only the data, with no constraints. This is
                // why the table itself is rebuilt from the edited CREATE statement rather than
                // from the copy.
                commandList.Add($"CREATE TABLE {tempTable} AS  SELECT {columns} FROM {table};");
                // In SQLite, dropping a table also drops its indexes and triggers. The index SQL
                // read earlier is replayed below, and the synchronization triggers are regenerated
                // afterwards.
                commandList.Add($"DROP TABLE {table};");
                commandList.Add(createTableCommand + ";");
                // The copy back names its columns explicitly, so the rows land by name whatever
                // the column order in the recreated table.
                commandList.Add($"INSERT INTO {table} ({columns}) SELECT {columns} FROM {tempTable};");
                commandList.Add($"DROP TABLE {tempTable};");

                // sqlite_master stores index SQL without a trailing semicolon, so one is appended
                // to each statement.
                foreach (var indexCommand in indexes)
                    commandList.Add(indexCommand + ";");

                commandList.Add("PRAGMA foreign_keys = 1;");

                // The "-->" and "--<" marker lines become their own commands. They bracket the
                // rebuild in the generated script, and ExecuteCommandListFromOperation skips them
                // because they start with "--".
                builder.AppendLine($"--> ADD COLUMN {table}.{operation.Name}").EndCommand();

                // EndCommand after each statement makes every statement its own migration command,
                // which the executor then runs one at a time.
                foreach (var command in commandList)
                    builder.AppendLines(command)
                           .AppendLine()
                           .EndCommand();

                // Case-sensitive check against the model's column names. The triggers must be
                // recreated here because the DROP TABLE above removed them.
                if (properties.Any(p => p.Relational().ColumnName.Equals("synced")))
                {
                    // With a composite key, only the first key property is passed to the update
                    // trigger. The relational column name is used, or the property name if no
                    // column name is set.
                    var pkProperty = entityType.GetProperties().FirstOrDefault(p => p.IsPrimaryKey());
                    var primaryKey = pkProperty.Relational().ColumnName ?? pkProperty.Name;
                    GenerateSynchronizationTrigger(operation.Table, builder, primaryKey);
                }
                builder.AppendLine($"--< ADD COLUMN {table}.{operation.Name}").EndCommand();
            }
            else
            {
                // The base generator emits the plain ALTER TABLE ... ADD COLUMN.
                base.Generate(operation, model, builder);

                // Adding a column named synced in any letter case to an existing table turns on
                // its synchronization triggers. The triggers are created after the column so that
                // they apply to the new schema.
                if (operation.Name.ToLower().Equals("synced"))
                {
                    var entityType = model.GetEntityTypes().First(e => e.Relational().TableName.Equals(operation.Table));

                    var pkProperty = entityType.GetProperties().FirstOrDefault(p => p.IsPrimaryKey());
                    var primaryKey = pkProperty.Relational().ColumnName ?? pkProperty.Name;
                    GenerateSynchronizationTrigger(operation.Table, builder, primaryKey);
                }
            }

            // Everything past the saved count is new. The Take bound equals the number of commands
            // added, so the whole tail is taken. For example, with 12 commands before and 27
            // after, the commands at positions 13 to 27 run against the sample database, and the
            // next operation reads the updated schema from there.
            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Adds the constraint by rebuilding the table, since SQLite cannot add a foreign key to an
        /// existing table.
        /// </summary>
        protected override void Generate(AddForeignKeyOperation operation, IModel model, MigrationCommandListBuilder builder, bool terminate = true)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            var table = operation.Table;
            var tempTable = $"{operation.Table}_temp";

            var entityType = model.GetEntityTypes().First(e => e.Relational().TableName.Equals(table));
            var properties = entityType.GetProperties();
            // Unlike the column-rebuild paths, which read column names from the sample file, this
            // list comes from the target model, sorted by column name. Each model column must
            // therefore already exist in the current table, or the SELECT into the temp table
            // fails.
            var commandListColumns = properties.Select(x => new Tuple<string, string>(x.Relational().ColumnName, x.Relational().ColumnType)).OrderBy(x => x.Item1);
            var columns = string.Join(", ", commandListColumns.Select(c => c.Item1));

            GetCreateTableCommandAndIndexesFromTable(table, out var createTableCommand, out var indexes);

            // Only the first dependent column and the first principal column are used, and the
            // action is written as ON DELETE RESTRICT whatever the operation says.
            // DropForeignKeyOperation's pattern relies on that exact suffix.
            var foreignKey = "CONSTRAINT \"" + operation.Name + "\" FOREIGN KEY (\"" + operation.Columns[0] + "\") REFERENCES \"" + operation.PrincipalTable + "\" (\"" + operation.PrincipalColumns[0] + "\") ON DELETE RESTRICT";
            // Cuts at the last ")", which closes the column list, and appends the constraint
            // before closing it again. For example, CREATE TABLE "pedido" ( "id" INTEGER NOT NULL
            // ) becomes ... "id" INTEGER NOT NULL, then a new line with CONSTRAINT "FK_x" FOREIGN
            // KEY (...) REFERENCES ... ON DELETE RESTRICT, then the closing ")".
            createTableCommand = createTableCommand.Remove(createTableCommand.LastIndexOf(")")).TrimEnd() + ",\n    " + foreignKey + "\n)";

            var commandList = new List<string>();
            commandList.Add("PRAGMA foreign_keys = 0;");
            commandList.Add("CREATE TABLE " + tempTable + " AS  SELECT " + columns + " FROM " + table + ";");
            commandList.Add("DROP TABLE " + table + ";");
            commandList.Add(createTableCommand + ";");
            commandList.Add("INSERT INTO " + table + " (" + columns + ") SELECT " + columns + " FROM " + tempTable + ";");
            commandList.Add("DROP TABLE " + tempTable + ";");

            foreach (var indexCommand in indexes)
                commandList.Add(indexCommand + ";");

            commandList.Add("PRAGMA foreign_keys = 1;");

            builder.AppendLine($"--> ADD FOREIGN KEY {table}").EndCommand();

            foreach (var command in commandList)
                builder.AppendLines(command)
                       .AppendLine()
                       .EndCommand();

            // The rebuild dropped the table's triggers, so they are created again whenever the
            // model table has a synced column.
            if (properties.Any(p => p.Relational().ColumnName.Equals("synced")))
            {
                var pkProperty = entityType.GetProperties().FirstOrDefault(p => p.IsPrimaryKey());
                var primaryKey = pkProperty.Relational().ColumnName ?? pkProperty.Name;
                GenerateSynchronizationTrigger(operation.Table, builder, primaryKey);
            }

            builder.AppendLine($"--< ADD FOREIGN KEY {table}").EndCommand();

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Adds the key by rebuilding the table with a column-level PRIMARY KEY written into each
        /// key column's definition.
        /// </summary>
        protected override void Generate(AddPrimaryKeyOperation operation, IModel model, MigrationCommandListBuilder builder, bool terminate = true)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            var table = operation.Table;
            var tempTable = $"{operation.Table}_temp";

            var entityType = model.GetEntityTypes().First(e => e.Relational().TableName.Equals(table));
            var properties = entityType.GetProperties();
            var commandListColumns = properties.Select(x => new Tuple<string, string>(x.Relational().ColumnName, x.Relational().ColumnType)).OrderBy(x => x.Item1);
            var columns = string.Join(", ", commandListColumns.Select(c => c.Item1));

            GetCreateTableCommandAndIndexesFromTable(table, out var createTableCommand, out var indexes);

            // Matches "col" followed by anything up to NOT NULL on one line, and appends
            // CONSTRAINT "PK_table" PRIMARY KEY. For example, "id" INTEGER NOT NULL becomes "id"
            // INTEGER NOT NULL CONSTRAINT "PK_pedido" PRIMARY KEY. A column not declared NOT NULL
            // is left unchanged. DropPrimaryKeyOperation removes exactly this form.
            foreach (var column in operation.Columns)
                createTableCommand = Regex.Replace(createTableCommand, "\"" + column + "\" (.*) NOT NULL", "\"" + column + "\" $1 NOT NULL CONSTRAINT \"PK_" + operation.Table + "\" PRIMARY KEY", RegexOptions.Multiline);

            var commandList = new List<string>();
            commandList.Add("PRAGMA foreign_keys = 0;");
            commandList.Add("CREATE TABLE " + tempTable + " AS  SELECT " + columns + " FROM " + table + ";");
            commandList.Add("DROP TABLE " + table + ";");
            commandList.Add(createTableCommand + ";");
            commandList.Add("INSERT INTO " + table + " (" + columns + ") SELECT " + columns + " FROM " + tempTable + ";");
            commandList.Add("DROP TABLE " + tempTable + ";");

            foreach (var indexCommand in indexes)
                commandList.Add(indexCommand + ";");

            commandList.Add("PRAGMA foreign_keys = 1;");

            builder.AppendLine($"--> ADD PRIMARY KEY {table}").EndCommand();

            foreach (var command in commandList)
                builder.AppendLines(command)
                       .AppendLine()
                       .EndCommand();

            if (properties.Any(p => p.Relational().ColumnName.Equals("synced")))
            {
                var pkProperty = entityType.GetProperties().FirstOrDefault(p => p.IsPrimaryKey());
                var primaryKey = pkProperty.Relational().ColumnName ?? pkProperty.Name;
                GenerateSynchronizationTrigger(operation.Table, builder, primaryKey);
            }

            builder.AppendLine($"--< ADD PRIMARY KEY {table}").EndCommand();

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Emits SQL only through the base generator. This override adds only the mirroring of
        /// those commands into the sample database.
        /// </summary>
        protected override void Generate(AddUniqueConstraintOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Rebuilds the table with one column definition swapped. Old and new definitions are
        /// rendered as text in the same form as the stored CREATE TABLE line, so a plain string
        /// replacement can exchange them.
        /// </summary>
        protected override void Generate(AlterColumnOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var table = operation.Table;
            var tempTable = $"{operation.Table}_temp";

            var oldAlterColumn = GetOldAlterColumnCommand(operation);
            var newAlterColumn = GetNewAlterColumnCommand(operation);

            // The comparison ignores case, so a change that only alters letter case, or that
            // renders to the same text, emits nothing. Because this return comes before the
            // snapshot, nothing is executed either.
            if (string.Equals(oldAlterColumn, newAlterColumn, StringComparison.InvariantCultureIgnoreCase))
            {
                Console.WriteLine("[AlterColumnOperation] Operação de alteração de coluna ignorada! Os tipos são iguais.");
                return;
            }

            // Logs which definition is being replaced, which helps to diagnose the exception below
            // when the texts differ.
            Console.WriteLine();
            Console.WriteLine("[AlterColumnOperation] table = " + table);
            Console.WriteLine("[AlterColumnOperation] oldAlterColumn = " + oldAlterColumn);
            Console.WriteLine("[AlterColumnOperation] newAlterColumn = " + newAlterColumn);

            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            var entityType = model.GetEntityTypes().First(e => e.Relational().TableName.Equals(table));
            var properties = entityType.GetProperties();

            // Column names are read from the sample file. The altered column keeps its name, so
            // the data is copied back under the same name and takes the new declared type on
            // insert.
            GetColumnsFromTable(table, out var columns);
            GetCreateTableCommandAndIndexesFromTable(table, out var createTableCommand, out var indexes);

            // The old definition must appear verbatim in the stored SQL. For example, a
            // non-nullable Int32 column with no default renders as "qtd" INTEGER NOT NULL. Any
            // difference in type spelling, spacing or default text throws here, before anything is
            // emitted.
            if (!createTableCommand.Contains(oldAlterColumn))
                throw new Exception($"A coluna [{oldAlterColumn}] não consta no create da tabela [{table}]!");

            // Plain text replacement of the old definition with the new one, for example "qtd"
            // INTEGER NOT NULL becoming "qtd" INTEGER NULL.
            createTableCommand = createTableCommand.Replace(oldAlterColumn, newAlterColumn);

            var commandList = new List<string>();
            commandList.Add("PRAGMA foreign_keys = 0;");
            commandList.Add("CREATE TABLE " + tempTable + " AS SELECT " + columns + " FROM " + table + ";");
            commandList.Add("DROP TABLE " + table + ";");
            commandList.Add(createTableCommand + ";");
            commandList.Add("INSERT INTO " + table + " (" + columns + ") SELECT " + columns + " FROM " + tempTable + ";");
            commandList.Add("DROP TABLE " + tempTable + ";");

            foreach (var indexCommand in indexes)
                commandList.Add(indexCommand + ";");

            commandList.Add("PRAGMA foreign_keys = 1;");

            builder.AppendLine($"--> ALTER COLUMN {table}").EndCommand();

            foreach (var command in commandList)
                builder.AppendLines(command)
                       .AppendLine()
                       .EndCommand();

            // DropAllSynchronizationTriggers emits a drop for each of the three triggers.
            // GenerateSynchronizationTrigger then emits its own drop and create for each, so the
            // triggers end up created once.
            if (properties.Any(p => p.Relational().ColumnName.Equals("synced")))
            {
                var pkProperty = entityType.GetProperties().FirstOrDefault(p => p.IsPrimaryKey());
                var primaryKey = pkProperty.Relational().ColumnName ?? pkProperty.Name;
                DropAllSynchronizationTriggers(operation.Table, builder);
                GenerateSynchronizationTrigger(operation.Table, builder, primaryKey);
            }

            builder.AppendLine($"--< ALTER COLUMN {table}").EndCommand();

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. If base emits nothing for SQLite, the tail is
        /// empty, and the executor opens the sample file and runs nothing.
        /// </summary>
        protected override void Generate(AlterDatabaseOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. If base throws, the exception propagates before
        /// ExecuteCommandListFromOperation, and nothing is mirrored.
        /// </summary>
        protected override void Generate(AlterSequenceOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. Its commands are replayed on the sample database
        /// so that later operations see the result.
        /// </summary>
        protected override void Generate(AlterTableOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Running the CREATE INDEX on the sample file stores it in sqlite_master. Any later
        /// rebuild of this table then reads it back and recreates it.
        /// </summary>
        protected override void Generate(CreateIndexOperation operation, IModel model, MigrationCommandListBuilder builder, bool terminate = true)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. Any commands it adds are mirrored into the sample
        /// database.
        /// </summary>
        protected override void Generate(CreateSequenceOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Requires a primary key before anything is emitted. Its first column is the key used by
        /// the update trigger. For example, a key on ("id","filial") gives "id", and a table with
        /// no key throws.
        /// </summary>
        protected override void Generate(CreateTableOperation operation, IModel model, MigrationCommandListBuilder builder, bool terminate = true)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            var primaryKey = operation.PrimaryKey?.Columns.FirstOrDefault();
            if (string.IsNullOrEmpty(primaryKey))
            {
                throw new Exception($"Não foi possível localizar a chave primária da entidade {operation.Name}! Verifique as anotações da entidade e tente novamente.");
            }

            // The triggers are emitted after the base CREATE TABLE, because a trigger can only be
            // created on a table that exists.
            base.Generate(operation, model, builder);

            // Checks the operation's own columns, not the model, and ignores letter case.
            if (operation.Columns.Any(c => c.Name.ToLower().Equals("synced")))
            {
                GenerateSynchronizationTrigger(operation.Name, builder, primaryKey);
            }

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. Deleting seed rows from the sample file also fires
        /// any AFTER DELETE trigger defined there.
        /// </summary>
        protected override void Generate(DeleteDataOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Removes a column by rebuilding the table without it, copying only the remaining columns.
        /// </summary>
        protected override void Generate(DropColumnOperation operation, IModel model, MigrationCommandListBuilder builder, bool terminate = true)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            var table = operation.Table;
            var tempTable = $"{operation.Table}_temp";

            var entityType = model.GetEntityTypes().First(e => e.Relational().TableName.Equals(table));
            var properties = entityType.GetProperties();

            // Column names come from the sample file with the dropped column left out. The
            // comparison is exact and case-sensitive. For example, id, nome, obs with "obs"
            // excluded gives "id, nome".
            GetColumnsFromTable(table, out var columnsToCreate, operation.Name);
            GetCreateTableCommandAndIndexesFromTable(table, out var createTableCommand, out var indexes);
            // Puts each column definition that follows ", " on its own line, so the next pattern
            // can remove a whole definition line.
            createTableCommand = Regex.Replace(createTableCommand, ", \"", ",\n    \"", RegexOptions.Multiline);
            // Deletes every line that contains the column name, together with the newline before
            // it. For example, the line "obs" TEXT NULL, is removed from the column list.
            createTableCommand = Regex.Replace(createTableCommand, "\n.*" + operation.Name + ".*", "", RegexOptions.Multiline);

            var commandList = new List<string>();
            commandList.Add("PRAGMA foreign_keys = 0;");
            commandList.Add("CREATE TABLE " + tempTable + " AS  SELECT " + columnsToCreate + " FROM " + table + ";");
            commandList.Add("DROP TABLE " + table + ";");
            commandList.Add(createTableCommand + ";");
            commandList.Add("INSERT INTO " + table + " (" + columnsToCreate + ") SELECT " + columnsToCreate + " FROM " + tempTable + ";");
            commandList.Add("DROP TABLE " + tempTable + ";");

            foreach (var indexCommand in indexes)
                commandList.Add(indexCommand + ";");

            commandList.Add("PRAGMA foreign_keys = 1;");

            builder.AppendLine($"--> DROP COLUMN {table}").EndCommand();

            foreach (var command in commandList)
                builder.AppendLines(command)
                       .AppendLine()
                       .EndCommand();

            // The model passed in no longer has the dropped column, so the synced check reflects
            // the table after the change.
            if (properties.Any(p => p.Relational().ColumnName.Equals("synced")))
            {
                var pkProperty = entityType.GetProperties().FirstOrDefault(p => p.IsPrimaryKey());
                var primaryKey = pkProperty.Relational().ColumnName ?? pkProperty.Name;
                GenerateSynchronizationTrigger(operation.Table, builder, primaryKey);
            }

            builder.AppendLine($"--< DROP COLUMN {table}").EndCommand();

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Removes a foreign key by rebuilding the table without the constraint line.
        /// </summary>
        protected override void Generate(DropForeignKeyOperation operation, IModel model, MigrationCommandListBuilder builder, bool terminate = true)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            var table = operation.Table;
            var tempTable = $"{operation.Table}_temp";

            var entityType = model.GetEntityTypes().First(e => e.Relational().TableName.Equals(table));
            var properties = entityType.GetProperties();
            // As with adding a foreign key, the copied columns come from the model, sorted by
            // name, and must all exist in the current table.
            var commandListColumns = properties.Select(x => new Tuple<string, string>(x.Relational().ColumnName, x.Relational().ColumnType)).OrderBy(x => x.Item1);
            var columns = string.Join(", ", commandListColumns.Select(c => c.Item1));

            GetCreateTableCommandAndIndexesFromTable(table, out var createTableCommand, out var indexes);
            // Removes the text from the comma and newline before the constraint through ON DELETE
            // RESTRICT. Since "." does not cross lines, the constraint must sit on one line, which
            // is the form AddForeignKeyOperation writes.
            createTableCommand = Regex.Replace(createTableCommand, ",\n.*" + operation.Name + ".*ON DELETE RESTRICT", "", RegexOptions.Multiline);

            var commandList = new List<string>();
            commandList.Add("PRAGMA foreign_keys = 0;");
            commandList.Add("CREATE TABLE " + tempTable + " AS  SELECT " + columns + " FROM " + table + ";");
            commandList.Add("DROP TABLE " + table + ";");
            commandList.Add(createTableCommand + ";");
            commandList.Add("INSERT INTO " + table + " (" + columns + ") SELECT " + columns + " FROM " + tempTable + ";");
            commandList.Add("DROP TABLE " + tempTable + ";");

            foreach (var indexCommand in indexes)
                commandList.Add(indexCommand + ";");

            commandList.Add("PRAGMA foreign_keys = 1;");

            builder.AppendLine($"--> DROP FOREIGN KEY {table}").EndCommand();

            foreach (var command in commandList)
                builder.AppendLines(command)
                       .AppendLine()
                       .EndCommand();

            if (properties.Any(p => p.Relational().ColumnName.Equals("synced")))
            {
                var pkProperty = entityType.GetProperties().FirstOrDefault(p => p.IsPrimaryKey());
                var primaryKey = pkProperty.Relational().ColumnName ?? pkProperty.Name;
                GenerateSynchronizationTrigger(operation.Table, builder, primaryKey);
            }

            builder.AppendLine($"--< DROP FOREIGN KEY {table}").EndCommand();

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Does not call base. It emits its own DROP INDEX IF EXISTS with the name unquoted, so an
        /// index already absent from the sample file raises no error.
        /// </summary>
        protected override void Generate(DropIndexOperation operation, IModel model, MigrationCommandListBuilder builder, bool terminate = true)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            builder.AppendLine("DROP INDEX IF EXISTS " + operation.Name + ";").EndCommand();

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Removes the key by rebuilding the table without any named column-level PRIMARY KEY
        /// constraint.
        /// </summary>
        protected override void Generate(DropPrimaryKeyOperation operation, IModel model, MigrationCommandListBuilder builder, bool terminate = true)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            var table = operation.Table;
            var tempTable = $"{operation.Table}_temp";

            var entityType = model.GetEntityTypes().First(e => e.Relational().TableName.Equals(table));
            var properties = entityType.GetProperties();

            GetColumnsFromTable(table, out var columns);
            GetCreateTableCommandAndIndexesFromTable(table, out var createTableCommand, out var indexes);
            // Removes each " CONSTRAINT "name" PRIMARY KEY" whose name is made only of letters,
            // digits and underscores, which is the form AddPrimaryKeyOperation writes, such as
            // PK_pedido.
            createTableCommand = Regex.Replace(createTableCommand, " CONSTRAINT \"\\w+\" PRIMARY KEY", "", RegexOptions.Multiline);

            var commandList = new List<string>();
            commandList.Add("PRAGMA foreign_keys = 0;");
            commandList.Add("CREATE TABLE " + tempTable + " AS  SELECT " + columns + " FROM " + table + ";");
            commandList.Add("DROP TABLE " + table + ";");
            commandList.Add(createTableCommand + ";");
            commandList.Add("INSERT INTO " + table + " (" + columns + ") SELECT " + columns + " FROM " + tempTable + ";");
            commandList.Add("DROP TABLE " + tempTable + ";");

            foreach (var indexCommand in indexes)
                commandList.Add(indexCommand + ";");

            commandList.Add("PRAGMA foreign_keys = 1;");

            builder.AppendLine($"--> DROP PRIMARY KEY {table}").EndCommand();

            foreach (var command in commandList)
                builder.AppendLines(command)
                       .AppendLine()
                       .EndCommand();

            if (properties.Any(p => p.Relational().ColumnName.Equals("synced")))
            {
                var pkProperty = entityType.GetProperties().FirstOrDefault(p => p.IsPrimaryKey());
                var primaryKey = pkProperty.Relational().ColumnName ?? pkProperty.Name;
                // The triggers are dropped explicitly before they are regenerated, as in
                // AlterColumnOperation.
                DropAllSynchronizationTriggers(operation.Table, builder);
                GenerateSynchronizationTrigger(operation.Table, builder, primaryKey);
            }

            builder.AppendLine($"--< DROP PRIMARY KEY {table}").EndCommand();

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. Any commands it adds are mirrored into the sample
        /// database.
        /// </summary>
        protected override void Generate(DropSchemaOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. Any commands it adds are mirrored into the sample
        /// database.
        /// </summary>
        protected override void Generate(DropSequenceOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// The base DROP TABLE also removes the table's indexes and triggers in SQLite, so no
        /// trigger cleanup is emitted here.
        /// </summary>
        protected override void Generate(DropTableOperation operation, IModel model, MigrationCommandListBuilder builder, bool terminate = true)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. Any commands it adds are mirrored into the sample
        /// database.
        /// </summary>
        protected override void Generate(DropUniqueConstraintOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. Any commands it adds are mirrored into the sample
        /// database.
        /// </summary>
        protected override void Generate(EnsureSchemaOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Seed rows are inserted into the sample file too, so the rows exist there when later
        /// rebuilds copy the table.
        /// </summary>
        protected override void Generate(InsertDataOperation operation, IModel model, MigrationCommandListBuilder builder, bool terminate = true)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Renames a column by rebuilding the table. The rows are read under the old name and
        /// written back under the new one.
        /// </summary>
        protected override void Generate(RenameColumnOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            var table = operation.Table;
            var tempTable = $"{operation.Table}_temp";

            var entityType = model.GetEntityTypes().First(e => e.Relational().TableName.Equals(table));
            var properties = entityType.GetProperties();
            // Model column names, sorted, which already carry the new name. These are the INSERT
            // targets in the recreated table.
            var commandListColumns = properties.Select(x => new Tuple<string, string>(x.Relational().ColumnName, x.Relational().ColumnType)).OrderBy(x => x.Item1);
            var columns = string.Join(", ", commandListColumns.Select(c => c.Item1));
            // The same list with the new name swapped back to the old one, for reading from the
            // current table. For example, renaming obs to observacao gives columns "id,
            // observacao" and newColumns "id, obs".
            var commandListNewColumns = properties.Select(x => new Tuple<string, string>((x.Relational().ColumnName.Equals(operation.NewName) ? operation.Name : x.Relational().ColumnName), x.Relational().ColumnType)).OrderBy(x => x.Item1);
            var newColumns = string.Join(", ", commandListNewColumns.Select(c => c.Item1));

            GetCreateTableCommandAndIndexesFromTable(table, out var createTableCommand, out var indexes);
            // Replaces every quoted occurrence of the old name, including those inside constraints
            // in the CREATE TABLE text.
            createTableCommand = createTableCommand.Replace("\"" + operation.Name + "\"", "\"" + operation.NewName + "\"");

            var commandList = new List<string>();
            commandList.Add("PRAGMA foreign_keys = 0;");
            // The temp table is filled using the old column names, which still exist in the table
            // about to be dropped.
            commandList.Add("CREATE TABLE " + tempTable + " AS SELECT " + newColumns + " FROM " + table + ";");
            commandList.Add("DROP TABLE " + table + ";");
            commandList.Add(createTableCommand + ";");
            commandList.Add("INSERT INTO " + table + " (" + columns + ") SELECT " + newColumns + " FROM " + tempTable + ";");
            commandList.Add("DROP TABLE " + tempTable + ";");

            foreach (var indexCommand in indexes)
                commandList.Add(indexCommand + ";");

            commandList.Add("PRAGMA foreign_keys = 1;");

            builder.AppendLine($"--> RENAME COLUMN {table}").EndCommand();

            foreach (var command in commandList)
                builder.AppendLines(command)
                       .AppendLine()
                       .EndCommand();

            if (properties.Any(p => p.Relational().ColumnName.Equals("synced")))
            {
                var pkProperty = entityType.GetProperties().FirstOrDefault(p => p.IsPrimaryKey());
                var primaryKey = pkProperty.Relational().ColumnName ?? pkProperty.Name;
                GenerateSynchronizationTrigger(operation.Table, builder, primaryKey);
            }

            builder.AppendLine($"--< RENAME COLUMN {table}").EndCommand();

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. Any commands it adds are mirrored into the sample
        /// database.
        /// </summary>
        protected override void Generate(RenameIndexOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. Any commands it adds are mirrored into the sample
        /// database.
        /// </summary>
        protected override void Generate(RenameSequenceOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// The base rename runs first. SQLite keeps the triggers attached to the renamed table, but
        /// their names still contain the old table name.
        /// </summary>
        protected override void Generate(RenameTableOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            // Looked up by the new name, because the model already reflects the rename.
            var entityType = model.GetEntityTypes().First(e => e.Relational().TableName.Equals(operation.NewName));
            var properties = entityType.GetProperties();

            if (properties.Any(p => p.Relational().ColumnName.Equals("synced")))
            {
                var pkProperty = entityType.GetProperties().FirstOrDefault(p => p.IsPrimaryKey());
                var primaryKey = pkProperty.Relational().ColumnName ?? pkProperty.Name;
                // Drops the triggers by their old-table names and creates them again under names
                // built from the new table name.
                DropAllSynchronizationTriggers(operation.Name, builder);
                GenerateSynchronizationTrigger(operation.NewName, builder, primaryKey);
            }

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. Any commands it adds are mirrored into the sample
        /// database.
        /// </summary>
        protected override void Generate(RestartSequenceOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Raw SQL from migrations also runs against the sample file, one command at a time. A
        /// command whose text starts with "--" is skipped by the executor, even if it contains
        /// statements after the comment.
        /// </summary>
        protected override void Generate(SqlOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        /// <summary>
        /// Passes through to the base generator. Updated seed rows are written to the sample file
        /// too, and fire any update trigger it holds.
        /// </summary>
        protected override void Generate(UpdateDataOperation operation, IModel model, MigrationCommandListBuilder builder)
        {
            var commandListBeforeOperation = builder.GetCommandList().Select(c => c.CommandText).ToList();

            base.Generate(operation, model, builder);

            var commandListAfterOperation = builder.GetCommandList().Select(c => c.CommandText);
            var commandsPerformed = commandListAfterOperation
                                        .Skip(commandListBeforeOperation.Count())
                                        .Take(commandListAfterOperation.Count() - commandListBeforeOperation.Count());
            ExecuteCommandListFromOperation(operation.GetType().Name, commandsPerformed);
        }

        #endregion Overrides

        #region Triggers

        /// <summary>
        /// Emits the three triggers in insert, update, delete order. Each one is dropped before it
        /// is created, so calling this more than once on a table gives the same final set.
        /// </summary>
        private void GenerateSynchronizationTrigger(string tableName, MigrationCommandListBuilder builder, string primaryKey)
        {
            GenerateInsertTrigger(tableName, builder);
            GenerateUpdateTrigger(tableName, builder, primaryKey);
            GenerateDeleteTrigger(tableName, builder);
        }

        /// <summary>
        /// Removes the three triggers using the same names the Generate*Trigger methods create.
        /// </summary>
        private void DropAllSynchronizationTriggers(string tableName, MigrationCommandListBuilder builder)
        {
            DropTrigger($"{INSERT_TRIGGER_PREFIX}_{tableName}", builder);
            DropTrigger($"{UPDATE_TRIGGER_PREFIX}_{tableName}", builder);
            DropTrigger($"{DELETE_TRIGGER_PREFIX}_{tableName}", builder);
        }

        private void DropTrigger(string triggerName, MigrationCommandListBuilder builder)
        {
            // IF EXISTS means no error is raised when the trigger is absent, as it is on a freshly
            // created or rebuilt table.
            builder.AppendLine($"DROP TRIGGER IF EXISTS {triggerName};").EndCommand();
        }

        #region Insert Trigger

        /// <summary>
        /// Before each row insert, records in controlesincronizacao that this table has
        /// unsynchronized local changes.
        /// </summary>
        private void GenerateInsertTrigger(string tableName, MigrationCommandListBuilder builder)
        {
            var triggerName = $"{INSERT_TRIGGER_PREFIX}_{tableName}";
            DropTrigger(triggerName, builder);

            // The WHEN clause reads transmisaofinalizada from dcdbid, with a NULL value counting
            // as true. If dcdbid has no rows, the subquery yields NULL and the trigger does not
            // fire. INSERT OR IGNORE adds the row for this table when it is missing, and the
            // UPDATE then stamps it either way. The table name is embedded as a literal with its
            // original case.
            string trigger = $@"CREATE TRIGGER {triggerName} BEFORE INSERT 
                                            ON {Dependencies.SqlGenerationHelper.DelimitIdentifier(tableName)} FOR EACH ROW
                                            WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                            BEGIN
                                                INSERT OR IGNORE INTO controlesincronizacao 
                                                        (table_name, local_timestamp,local_synced) 
                                                    VALUES ('{tableName}', datetime('now','localtime'),0);
                                                    
                                                UPDATE controlesincronizacao
                                                    SET local_timestamp = datetime('now','localtime'),
                                                        local_synced = 0
                                                    WHERE table_name = '{tableName}';
                                            END;";

            builder.AppendLines(trigger).EndCommand();
        }

        #endregion Insert Trigger

        #region Update Trigger

        /// <summary>
        /// Before each row update, stamps the row itself and then records the table in
        /// controlesincronizacao, as the insert trigger does.
        /// </summary>
        private void GenerateUpdateTrigger(string tableName, MigrationCommandListBuilder builder, string primaryKey)
        {
            var triggerName = $"{UPDATE_TRIGGER_PREFIX}_{tableName}";
            DropTrigger(triggerName, builder);

            // The inner UPDATE writes UPDATED_AT and SYNCED on the row matched by the primary key,
            // so the table must have both columns. With SQLite's recursive triggers off by
            // default, this inner UPDATE does not fire the trigger again. The key name is embedded
            // unquoted.
            string trigger = $@"CREATE TRIGGER {triggerName} BEFORE UPDATE 
                                            ON {Dependencies.SqlGenerationHelper.DelimitIdentifier(tableName)} FOR EACH ROW
                                            WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                            BEGIN
                                                UPDATE {tableName}
                                                SET UPDATED_AT = datetime('now','localtime'),
                                                    SYNCED=0
                                                WHERE {primaryKey} = OLD.{primaryKey};

                                                INSERT OR IGNORE INTO controlesincronizacao 
                                                        (table_name, local_timestamp,local_synced) 
                                                    VALUES ('{tableName}', datetime('now','localtime'),0);
                                                    
                                                UPDATE controlesincronizacao
                                                    SET local_timestamp = datetime('now','localtime'),
                                                        local_synced = 0
                                                    WHERE table_name = '{tableName}';
                                            END;";

            builder.AppendLines(trigger).EndCommand();
        }

        #endregion Update Trigger

        #region Delete Trigger

        /// <summary>
        /// Logs deletions into DELETEDRECORD with the table name lower-cased, unlike the other two
        /// triggers, which keep the name's case.
        /// </summary>
        private void GenerateDeleteTrigger(string tableName, MigrationCommandListBuilder builder)
        {
            var triggerName = $"{DELETE_TRIGGER_PREFIX}_{tableName}";
            DropTrigger(triggerName, builder);

            // Runs after the delete and records only rows that had a SYNCHRONIZATION_KEY. Rows
            // never synced leave no trace, because the central system does not know them. The
            // table name goes in as a string literal, as in the other two triggers.
            string trigger = $@"CREATE TRIGGER {triggerName} AFTER DELETE 
                                        ON {Dependencies.SqlGenerationHelper.DelimitIdentifier(tableName)} FOR EACH ROW
                                        WHEN (select coalesce(transmisaofinalizada,true) from dcdbid)
                                             AND OLD.SYNCHRONIZATION_KEY IS NOT NULL
                                        BEGIN
                                            INSERT INTO DELETEDRECORD(SYNCHRONIZATION_KEY,TABLE_NAME,DELETED_AT) 
                                            VALUES (OLD.SYNCHRONIZATION_KEY,'{tableName.ToLower()}',datetime('now','localtime'));
                                        END;";

            builder.AppendLines(trigger).EndCommand();
        }

        #endregion Delete Trigger

        #endregion Triggers

        #region Métodos Privados

        /// <summary>
        /// Returns the table's stored CREATE TABLE SQL and the SQL of its explicit indexes, both
        /// read from the sample file's sqlite_master.
        /// </summary>
        private static void GetCreateTableCommandAndIndexesFromTable(string table, out string createTableCommand, out List<string> tableIndexes)
        {
            createTableCommand = "";
            tableIndexes = new List<string>();

            using (var connection = new SqliteConnection("Data Source=" + DATABASESAMPLE_PATH + ";Mode=ReadOnly"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    // The table name is bound as a parameter. The match on tbl_name is an exact,
                    // case-sensitive text comparison. If the table is not found,
                    // createTableCommand stays empty and the index list stays empty.
                    command.CommandText = $"SELECT TYPE, SQL FROM SQLITE_MASTER WHERE TBL_NAME = @TABLE";
                    command.Parameters.Add(new SqliteParameter("@TABLE", table));

                    using (var dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            switch (dr.GetString(0))
                            {
                                case TYPE_TABLE:
                                    createTableCommand = dr.GetString(1);
                                    break;

                                case TYPE_INDEX:
                                    // Indexes that SQLite creates itself for PRIMARY KEY or UNIQUE
                                    // constraints have NULL SQL. They are skipped, because the
                                    // recreated CREATE TABLE builds them again.
                                    if (!dr.IsDBNull(1))
                                    {
                                        tableIndexes.Add(dr.GetString(1));
                                    }
                                    break;
                            }
                        }
                    }
                }
                connection.Close();
            }
        }

        /// <summary>
        /// Returns the table's column names from the sample file, unquoted, in declaration order,
        /// joined with ", ", and optionally leaves out one name.
        /// </summary>
        private static void GetColumnsFromTable(string table, out string columns, string except = null)
        {
            columns = "";
            var columnsCommandList = new List<string>();

            using (var connection = new SqliteConnection("Data Source=" + DATABASESAMPLE_PATH + ";Mode=ReadOnly"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = $"pragma table_info({table})";

                    using (var dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Field 1 of each table_info row is the column name. The except
                            // comparison is exact and case-sensitive, and a null except leaves out
                            // nothing.
                            if (!dr.IsDBNull(1))
                            {
                                var columnName = dr.GetString(1);
                                if (!columnName.Equals(except))
                                {
                                    columnsCommandList.Add(columnName);
                                }
                            }
                        }
                    }
                }
                connection.Close();
            }

            columns = string.Join(", ", columnsCommandList);
        }

        /// <summary>
        /// Runs each command against the sample file in order, reusing one command object. No
        /// transaction is opened, so when a statement fails, the statements before it stay applied.
        /// </summary>
        private static void ExecuteCommandListFromOperation(string operationName, IEnumerable<string> commandList,
            [CallerMemberName] string callerName = "",
            [CallerLineNumber] int callerLineNumber = -1,
            [CallerFilePath] string callerFilePath = "")
        {
            using (var connection = new SqliteConnection("Data Source=" + DATABASESAMPLE_PATH))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    foreach (var commandItem in commandList)
                    {
                        // Blank commands and those beginning with "--", such as the rebuild
                        // markers, are not executed.
                        if (!string.IsNullOrEmpty(commandItem.Trim()) && !commandItem.StartsWith("--"))
                        {
                            try
                            {
                                command.CommandText = commandItem;
                                command.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                // Prints SQLite's error codes when they are available, then the
                                // operation name, the failing statement, the message and the stack
                                // trace.
                                if (ex is SqliteException sqliteException)
                                {
                                    Console.Error.WriteLine($"/!\\ SqliteErrorCode:         {sqliteException.SqliteErrorCode}");
                                    Console.Error.WriteLine($"/!\\ ErrorCode:               {sqliteException.ErrorCode}");
                                    Console.Error.WriteLine($"/!\\ SqliteExtendedErrorCode: {sqliteException.SqliteExtendedErrorCode}");
                                }

                                Console.Error.WriteLine("/!\\ OperationName:      " + operationName);
                                Console.Error.WriteLine("/!\\ Command:            " + commandItem);
                                Console.Error.WriteLine("/!\\ ERRO! " + ex.Message + ": " + ex.StackTrace);
                                // Rethrows the original exception, which stops migration
                                // generation at the failing operation.
                                throw;
                            }
                        }
                    }
                }
                connection.Close();
            }
        }

        /// <summary>
        /// Renders the column's new definition as "name" type NULL|NOT NULL DEFAULT (...), trimmed
        /// when there is no default. For example, a non-nullable String column with MaxLength 1 and
        /// default "A" renders as "status" character varying(1) NOT NULL DEFAULT ('A').
        /// </summary>
        private static string GetNewAlterColumnCommand(AlterColumnOperation operation)
        {
            var newColumnType = GetNewColumnType(operation);
            var nullable = operation.IsNullable ? "NULL" : "NOT NULL";

            var defaultProperty = "";
            // A default SQL expression takes precedence over a default value. A default value is
            // quoted only when the type is TEXT or contains character varying, and otherwise it is
            // written as is, for example DEFAULT (0).
            if (!string.IsNullOrEmpty(operation.DefaultValueSql))
            {
                defaultProperty = "DEFAULT (" + operation.DefaultValueSql + ")";
            }
            else if (operation.DefaultValue != null)
            {
                if ("TEXT".Equals(newColumnType) || newColumnType.Contains("character varying"))
                {
                    defaultProperty = $"DEFAULT ('{operation.DefaultValue}')";

                }
                else
                {
                    defaultProperty = $"DEFAULT ({operation.DefaultValue})";
                }
            }

            return $"\"{operation.Name}\" {newColumnType} {nullable} {defaultProperty}".Trim();
        }

        /// <summary>
        /// Gives the declared type for the new column. When no column type is set, it is chosen
        /// from the CLR type name. Int32 and Int64 give INTEGER, Char gives CHARACTER, String gives
        /// TEXT or character varying(n), and any other type, such as DateTime, gives TEXT.
        /// </summary>
        private static string GetNewColumnType(AlterColumnOperation operation)
        {
            var columnType = operation.ColumnType;
            if (string.IsNullOrEmpty(columnType))
            {
                switch (operation.ClrType.Name)
                {
                    case "Int32":
                        return "INTEGER";
                    case "Int64":
                        // Specific table and column pairs get a fixed type instead of the mapping
                        // by CLR type. GetOldColumnType uses the same pairs, so both sides render
                        // alike.
                        if ("idgrupodecompra".Equals(operation.Name) && "campodemonstrativo".Equals(operation.Table))
                        {
                            return "TEXT";
                        }
                        return "INTEGER";
                    case "Char":
                        if ("ambiente".Equals(operation.Name) && "perfilusuariofilialpocket".Equals(operation.Table))
                        {
                            return "INTEGER";
                        }
                        else if ("tipopremiacao".Equals(operation.Name) && "itempedidoremovido".Equals(operation.Table))
                        {
                            return "INTEGER";
                        }
                        else if ("tipopremiacao".Equals(operation.Name) && "itempedidoalterado".Equals(operation.Table))
                        {
                            return "INTEGER";
                        }
                        return "CHARACTER";
                    case "String":
                        if (operation.MaxLength.HasValue)
                        {
                            return $"character varying({operation.MaxLength})";
                        }
                        return "TEXT";
                    default:
                        return "TEXT";
                }
            }
            else
            {
                // The exact text "bigint)" is returned as bigint. Any varchar becomes character
                // varying, for example varchar(20) becomes character varying(20).
                if ("bigint)".Equals(columnType))
                {
                    return "bigint";
                }
                if (columnType.Contains("varchar"))
                {
                    columnType = columnType.Replace("varchar", "character varying");
                }
                return columnType;
            }
        }

        private static string GetOldAlterColumnCommand(AlterColumnOperation operation)
        {
            var oldColumnType = GetOldColumnType(operation);
            var nullable = operation.OldColumn.IsNullable ? "NULL" : "NOT NULL";

            var defaultProperty = "";
            // The same default rules as the new definition, applied to the old column's values.
            if (!string.IsNullOrEmpty(operation.OldColumn.DefaultValueSql))
            {
                defaultProperty = "DEFAULT (" + operation.OldColumn.DefaultValueSql + ")";
            }
            else if (operation.OldColumn.DefaultValue != null)
            {
                if ("TEXT".Equals(oldColumnType) || oldColumnType.Contains("character varying"))
                {
                    defaultProperty = $"DEFAULT ('{operation.OldColumn.DefaultValue}')";

                }
                else
                {
                    defaultProperty = $"DEFAULT ({operation.OldColumn.DefaultValue})";
                }
            }

            return $"\"{operation.Name}\" {oldColumnType} {nullable} {defaultProperty}".Trim();
        }

        /// <summary>
        /// The same type mapping as GetNewColumnType, applied to the old column's ClrType,
        /// ColumnType and MaxLength.
        /// </summary>
        private static string GetOldColumnType(AlterColumnOperation operation)
        {
            var columnType = operation.OldColumn.ColumnType;
            if (string.IsNullOrEmpty(columnType))
            {
                switch (operation.OldColumn.ClrType.Name)
                {
                    case "Int32":
                        return "INTEGER";
                    case "Int64":
                        if ("idgrupodecompra".Equals(operation.Name) && "campodemonstrativo".Equals(operation.Table))
                        {
                            return "TEXT";
                        }
                        return "INTEGER";
                    case "Char":
                        if ("ambiente".Equals(operation.Name) && "perfilusuariofilialpocket".Equals(operation.Table))
                        {
                            return "INTEGER";
                        }
                        else if ("tipopremiacao".Equals(operation.Name) && "itempedidoremovido".Equals(operation.Table))
                        {
                            return "INTEGER";
                        }
                        else if ("tipopremiacao".Equals(operation.Name) && "itempedidoalterado".Equals(operation.Table))
                        {
                            return "INTEGER";
                        }
                        return "CHARACTER";
                    case "String":
                        if (operation.OldColumn.MaxLength.HasValue)
                        {
                            return $"character varying({operation.OldColumn.MaxLength})";
                        }
                        return "TEXT";
                    default:
                        return "TEXT";
                }
            }
            else
            {
                if ("bigint)".Equals(columnType))
                {
                    return "bigint";
                }
                if (columnType.Contains("varchar"))
                {
                    columnType = columnType.Replace("varchar", "character varying");
                }
                return columnType;
            }
        }

        /// <summary>
        /// Reports whether the sample file's table has a column with the given name, comparing
        /// without regard to case. It returns false when the table does not exist, since table_info
        /// then yields no rows.
        /// </summary>
        private static bool CheckIfColumnExistsOnTable(string column, string table)
        {
            using (var connection = new SqliteConnection("Data Source=" + DATABASESAMPLE_PATH + ";Mode=ReadOnly"))
            {
                connection.Open();
                try
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = $"pragma table_info({table})";

                        using (var dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                if (!dr.IsDBNull(1) && dr.GetString(1).ToLowerInvariant().Equals(column.ToLowerInvariant()))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // The finally block closes the connection even when the early return true
                    // leaves the loop.
                    connection.Close();
                }
            }
            return false;
        }

        #endregion Métodos Privados
    }
}
