/*
 * Runs parameterized commands on one shared SQLite connection inside transactions and records each
 * data-changing statement for later synchronization. CreateCommand opens a transaction when
 * needed, stores each parameter with a type tag in static maps and rewrites '?' placeholders to
 * numbered @n names. ExecuteNonQuery queues the statement and its parameters in vQueryLogs and
 * commits when only one created command is still outstanding. saveLog or saveJsLog later drain
 * that queue, giving each entry a sequential sync ID from getSyncIDSequencial and writing XML or
 * JsLog records through ArquiteturaRepository. CorrigeLogsNaoGerados rebuilds INSERT log records
 * directly from table rows for pending IDs. Nearly all state is static, so every caller shares one
 * queue, one parameter set and one current command.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using com.pelnedex.crm.arquitetura.repository.dcdatabaselog;
using com.pelnedex.crm.arquitetura.repository.dcdatachanged;
using com.pelnedex.crm.arquitetura.repository.sincronizacao;
using com.pelnedex.crm.contracts.arquitetura;
using com.pelnedex.crm.domain.DCLOG;
using com.pelnedex.crm.domain.dcdatachanged;
using com.pelnedex.crm.domain.dctablename;
using com.pelnedex.crm.domain.metadata;
using com.pelnedex.crm.domain.pragmatableinfo;
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;


namespace com.pelnedex.crm.arquitetura.cm.geral
{
	public class DCConnectionSinc : Repository
	{
		/// <summary>
		/// Queue of DCQueryLog entries waiting for saveLog or saveJsLog; both drain it and clear it
		/// when they finish.
		/// </summary>
		public static List<object> vQueryLogs { get; set; } = new List<object>();
		/// <summary>
		/// Entry for the statement being built; the CommandText setter fills its query text, and
		/// ExecuteNonQuery queues it and then replaces it with a fresh one.
		/// </summary>
		public static DCQueryLog dcQueryLog { get; set; } = new DCQueryLog();
		/// <summary>
		/// Parameter values keyed 1, 2, 3… by position, alongside hpType's type tags under the same
		/// keys; ExecuteNonQuery resets both after each successful execution, so until then
		/// CreateCommand keeps numbering from the current count.
		/// </summary>
		public static Dictionary<decimal, object> hParams { get; set; } = new Dictionary<decimal, object>();
		public static Dictionary<decimal, object> hpType { get; set; } = new Dictionary<decimal, object>();
		private static DCConnectionSinc me { get; set; }
		private int commandCount { get; set; }
		private static string tpConnection { get; set; }
		private static CultureInfo culture { get; set; }
		/// <summary>
		/// Sync ID saved by saveLog when it fails, so SalvaLogErro can store it with the error row;
		/// it stays -1 if the failure came before any ID was drawn.
		/// </summary>
		private static decimal syncIDError { get; set; } = -1;
		private static SQLiteCommand command { get; set; }
		/// <summary>
		/// Holds the JSON text of the XML documents saveLog was building when it failed; while it
		/// is non-empty, a failing ExecuteNonQuery also writes an error row, and SalvaLogErro
		/// clears it.
		/// </summary>
		private static string stringDocError { get; set; } = null;

		private static Dictionary<string, string> commandTextCache = new Dictionary<string, string>();
		private static long commandTextCacheHit = 0;
		private static long commandTextCacheMiss = 0;
		public static string DataBaseTemp { get; set; }
		public static string DataBaseDemo { get; set; }

		public DCConnectionSinc()
		{
			// Keeps pt-BR but sets '.' for decimals and ',' for grouping; saveLog formats Decimal
			// and Double values with it, so 1234.5m becomes "1234.5" and not "1234,5".
			culture = new CultureInfo("pt-BR");
			culture.NumberFormat.CurrencyDecimalSeparator = ".";
			culture.NumberFormat.CurrencyGroupSeparator = ",";
			culture.NumberFormat.NumberDecimalSeparator = ".";
			culture.NumberFormat.NumberGroupSeparator = ",";
		}

		public static DCConnectionSinc GetConnectionSinc()
		{
			// Rebuilds any shared static that was set to null before handing back the single
			// instance.
			me = me ?? new DCConnectionSinc();
			dcQueryLog = dcQueryLog ?? new DCQueryLog();
			hParams = hParams ?? new Dictionary<decimal, object>();
			hpType = hpType ?? new Dictionary<decimal, object>();
			return me;
		}

		public static DCConnectionSinc GetConnectionSinc(string DbStrType)
		{
			// tpConnection is only taken when the instance is first created; if an instance
			// already exists, DbStrType is ignored.
			if (me == null)
			{
				tpConnection = DbStrType;
				me = new DCConnectionSinc();
			}

			return me;
		}

		public string getTpConnection()
		{
			return tpConnection;
		}

		private void incCommandCount()
		{
			commandCount++;
		}

		private void decCommandCount()
		{
			// Each decrement must follow an increment from CreateCommand, so reaching zero here
			// means ExecuteNonQuery ran more times than CreateCommand.
			if (commandCount == 0)
				throw new Exception("Erro de sistema detectado!\nA aplicação será fechada!\nContate o Administrador!");

			commandCount--;
		}

		private int getCommandCount()
		{
			return commandCount;
		}

		public SQLiteCommand CreateCommand(string cmdText, object[] values)
		{
			try
			{
				// Every command runs inside a transaction; ExecuteNonQuery later decides when to
				// commit it.
				if (!InTransaction())
					BeginTransaction();

				// Counts commands created but not yet executed; ExecuteNonQuery commits only when
				// this count is 1.
				incCommandCount();

				// Modifies the caller's array in place: null stays null and any value whose
				// ToString() is empty becomes null, so it binds as NULL and is typed "DBNull"
				// below.
				for (int i = 0; i < values.Length; i++)
				{
					if(values.GetValue(i) == null || values.GetValue(i).ToString().Equals(string.Empty))
						values.SetValue(null, i);
				}

				command = new DCCommand().GetDCCommand(connection.CreateCommand(cmdText, values), tpConnection);

				// Keys continue from the current map size; for example, two values added to empty
				// maps get keys 1 and 2, and the saveLog methods read them back by these 1-based
				// keys.
				for (int i = 0; i < values.Length; i++)
				{
					hParams.Add(Convert.ToDecimal(hParams.Count + 1), values.GetValue(i));

					if(values.GetValue(i) == null || values.GetValue(i).ToString().Equals(string.Empty))
						hpType.Add(Convert.ToDecimal(hpType.Count + 1), "DBNull");
					else
						hpType.Add(Convert.ToDecimal(hpType.Count + 1), getTipo(values.GetValue(i)));
				}

				if (command == null)
					throw new Exception("Erro de sistema detectado no método CreateCommand()!\n" + " A aplicação será fechada!\nContate o Administrador!");

				// Sets the @n-rewritten text on the command and records the original '?' text in
				// dcQueryLog.
				CommandText = cmdText;

				return command;
			}
			catch(Exception e)
			{
                // grava insights do erro do método, além da pilha do Exceptions.
                DCUtils.EnviaInsights(e, "ERRO em: CreateCommand(string cmdText, object[] values)", cmdText);

                throw new Exception("Erro de sistema detectado no método CreateCommand(): " + e.Message + "\nA aplicação será fechada!\nContate o Administrador!");
			}
		}

		public string CommandText
		{
			get
			{
				return command.CommandText;
			}
			set
			{
				// Getter and setter both act on the static command created by CreateCommand, so it
				// must be called first.
				string newCommandText = value;

				// The cache is keyed by the command text itself, so each text keeps its own entry.
				if (commandTextCache.ContainsKey(value))
				{
					commandTextCacheHit++;
					newCommandText = commandTextCache[value];
				}
				else
				{
					// Replaces every '?' in order, including any inside string literals; "UPDATE T
					// SET A = ? WHERE ID = ?" becomes "UPDATE T SET A = @1 WHERE ID = @2".
					int i = 1;
					//Conversão
					int j = newCommandText.IndexOf('?');
					while (j > -1)
					{
						string before = newCommandText.Substring(0, j);
						string iToString = "@" + i++;
						string after = newCommandText.Substring(j + 1);
						newCommandText = before + iToString + after;
						j = newCommandText.IndexOf('?');
					}
					commandTextCacheMiss++;
					commandTextCache.Add(value, newCommandText);
				}
				command.CommandText = newCommandText;
				// The log keeps the original '?' text, and saveLog stores that text as the query.
				dcQueryLog.setConsulta(value);
			}
		}

		/// <summary>
		/// geraLog controls queuing for the sync log and is passed on to Commit;
		/// isSalvaLogErroExecutado stops a failure here from writing another error row; comitar
		/// allows the commit.
		/// </summary>
		public int ExecuteNonQuery(bool geraLog = true, bool isSalvaLogErroExecutado = false, bool comitar = true)
		{
			int rowAffected = 0;

			try
			{
				rowAffected = command.ExecuteNonQuery();

				// Only data-changing statements are queued for the sync log; SELECT and CREATE are
				// skipped. The queued entry keeps its params; the next command gets a new entry.
				if (geraLog && !(dcQueryLog.getConsulta()).ToUpper().Trim().StartsWith("SELECT") && !dcQueryLog.getConsulta().ToUpper().Trim().StartsWith("CREATE"))
				{
					dcQueryLog.setParams(hParams);
					dcQueryLog.setParamType(hpType);
					vQueryLogs.Add(dcQueryLog);
					dcQueryLog = new DCQueryLog();
				}

				// Cleared even when nothing was queued, so numbering for the next CreateCommand
				// starts again at 1.
				hParams = new Dictionary<decimal, object>();
				hpType = new Dictionary<decimal, object>();
				
				// With two commands created before either runs, the first execution sees count 2
				// and only decrements, and the second sees count 1 and commits.
				if(comitar && connection.IsInTransaction && getCommandCount() == 1)
					Commit(geraLog);
				
				decCommandCount();
			}
			catch (Exception e)
			{
				// On failure, the open transaction is committed whenever comitar is set,
				// regardless of how many commands are still outstanding.
				if (comitar && connection.IsInTransaction)
					Commit(geraLog);

				decCommandCount();

                // SalvaLogErro calls back into ExecuteNonQuery with isSalvaLogErroExecutado true,
                // which prevents a second error write if that insert fails too.
                if (!isSalvaLogErroExecutado && !stringDocError.IsNullOrEmpty())
                    SalvaLogErro(e.Message);

                // retira o erro quando a coluna não existe, pois foi usado um truque usando o try-catch para fazer upgrades.
                if (command != null && !e.Message.Contains("has no column"))
                    DCUtils.EnviaInsights(e, "ERRO em: ExecuteNonQuery(bool geraLog = true, bool isSalvaLogErroExecutado = false):" + command.CommandText + " - dcQueryLog: " + dcQueryLog?.getConsulta());

                throw e;
			}
			
			return rowAffected;
		}
		
		/// <summary>
		/// Writes an error row to DCLOGERRORMOBILE with the failing sync ID and the saved XML text;
		/// it returns 0 if no ID can be drawn or if the insert fails for any reason other than a
		/// missing column or table.
		/// </summary>
		private static int SalvaLogErro(string erro)
		{
			try
			{
				String comandoSql = @"INSERT INTO DCLOGERRORMOBILE (IDDCLOGERRORMOBILE, SYNCID, DBID, ERRO, COMANDO) VALUES (?, ?, ?, ?, ?)";

				object[] Params = new object[5];

				try
				{
					Params[0] = DralaTra.getInstance().getNextID("DCLOGERRORMOBILE");
				}
				catch
				{
					return 0;
				}

				Params[1] = syncIDError;
				Params[2] = MobileContext.Instance.getDbid();
				Params[3] = erro;
				Params[4] = stringDocError;

				DCConnectionSinc dc = DCConnectionSinc.GetConnectionSinc();
				dc.CreateCommand(comandoSql, Params);
				// CreateCommand has already set this text; it is set again through the setter and
				// so comes from the rewrite cache.
				dc.CommandText = comandoSql;

				return dc.ExecuteNonQuery(true, true);
			}
			catch (Exception e)
			{
				stringDocError = string.Empty;

				// Missing-column and missing-table failures become specific exception types, so
				// callers can tell a database without the log table apart from other failures.
				if (e.Message.Contains("has no column") || e.Message.Contains("no such column"))
					throw new DCCampoNaoEncontrado(e);

				if (e.Message.Contains("no such table"))
					throw new DCTabelaNaoEncontrada(e);

				return 0;
			}
			finally
			{
				// The finally clears the saved text on every path, so each failure in saveLog is
				// written at most once.
				stringDocError = string.Empty;
			}
		}

		private static CultureInfo getSettings()
		{
			return culture;
		}

		/// <summary>
		/// The in-memory counter is seeded from the database only while it is 0; after that each
		/// call returns the current value, advances it by one and saves the next value, so if
		/// findMaxSyncID returns 41 the call returns 41 and persists 42.
		/// </summary>
		private static long getSyncIDSequencial()
		{
			IArquiteturaRepository repo = ArquiteturaRepository.Instance;

			if (ArquiteturaRepository.Instance.NextIdSmart.NextID == 0)
			{
				var newSyncID = repo.findMaxSyncID();

				ArquiteturaRepository.Instance.NextIdSmart.NextID = newSyncID;
			}

			long retorno = ArquiteturaRepository.Instance.NextIdSmart.NextID;

			ArquiteturaRepository.Instance.NextIdSmart.NextID += 1;

			repo.updateSyncID(retorno + 1);

			return retorno;
		}

		public static long getSyncID()
		{
			return getSyncIDSequencial();
		}

		/// <summary>
		/// Turns queued statements into JsLog records with their changed fields; when salvaLog is
		/// false it returns early and leaves the queue in place.
		/// </summary>
		public static void saveJsLog(bool salvaLog)
		{
			DCQueryLog dcQueryLogs = new DCQueryLog();

			var fil = DCFilterLog.getInstance();

			if (!salvaLog) return;

			long syncID = -1;
			for (int qLog = 0; qLog < vQueryLogs.Count; qLog++)
			{
				dcQueryLogs = (DCQueryLog)vQueryLogs[qLog];
				string comandoSql = dcQueryLogs.getConsulta();

				// Queries that start with SELECT or WITH are skipped, as are entries the filter
				// rejects; only accepted entries use up a sync ID.
				if (!comandoSql.ToUpper().Trim().StartsWith("SELECT") && !comandoSql.ToUpper().Trim().StartsWith("WITH") && fil.isLogged(dcQueryLogs, salvaLog))
				{
					syncID = getSyncID();

					Dictionary<decimal, object> Parametros = dcQueryLogs.getParams();
					Dictionary<decimal, object> pType = dcQueryLogs.getParamType();

					//montando o novo objeto
					JsLog log = new JsLog();
					log.syncID = Convert.ToInt64(syncID);
					log.comando = dcQueryLogs.getOperation();
					log.tabela = dcQueryLogs.getTableName().ToUpper();
					log.primarykey = fil.getPrimaryKey(log.tabela);
					log.primarykeyValor = dcQueryLogs.getID();

					// Operation code 3 is logged with only table and primary key; no field values
					// are recorded.
					if (log.comando != 3)
					{
						for (int i = 1; i <= Parametros.Count; i++)
						{
							// Field names come by position from the filter's parameter-name list,
							// so parameter i pairs with name i-1, and the primary-key column is
							// left out.
							if (!fil.getParamNames()[i - 1].Equals(log.primarykey))
							{
								// For operation code 1, null parameters are not recorded as
								// fields.
								if (log.comando == 1 && Parametros[i] == null)
									continue;

								log.campos.Add(new JsCampo
								{
									nome = fil.getParamNames()[i - 1],
									valor = Parametros[i],
									tipo = Convert.ToString(pType[i])
								});
							}
						}
					}

					//Inserir o novo dado na tabela DCLOG
					ArquiteturaRepository.Instance.insertDCLog(log);
				}
			}

			fil = null;
			dcQueryLogs = null;
			vQueryLogs.Clear();
		}
		
		/// <summary>
		/// Writes two XML documents for each accepted queued statement: a DCDATABASELOG with the
		/// query and typed parameters, and a DCDATACHANGED header with ID, table and operation.
		/// </summary>
		public static void saveLog(bool salvaLog)
		{
			// Crie os XMLs de LOG e DOC antes, para usar na catch
			XElement xmlDocLog = new XElement(("DOC"));
			XElement xmlDoc = new XElement(("DOC"));

			// Instancie o syncID e as querys pra catch
			decimal syncID = -1;
			DCQueryLog dcQueryLogs = new DCQueryLog();

			// The documents are declared outside the try so the catch can serialize the ones being
			// built when the failure happened.
			try
			{
				#region gera o log
				DCFilterLog fil = DCFilterLog.getInstance();

				for (int qLog = 0; qLog < vQueryLogs.Count; qLog++)
				{
					dcQueryLogs = (DCQueryLog)vQueryLogs[qLog];
					string comandoSql = dcQueryLogs.getConsulta();

					if (!comandoSql.ToUpper().Trim().StartsWith("SELECT") && !comandoSql.ToUpper().Trim().StartsWith("WITH") && fil.isLogged(dcQueryLogs, salvaLog))
					{
						syncID = getSyncID();

						xmlDocLog = new XElement(("DOC"));
						XElement DCDATABASELOG = new XElement(("DCDATABASELOG"));
						xmlDocLog.Add(DCDATABASELOG);
						XElement SYNCID = new XElement("syncid", syncID.ToString());
						DCDATABASELOG.Add(SYNCID);
						XElement CONSULTA = new XElement("consulta", comandoSql);
						DCDATABASELOG.Add(CONSULTA);

						Dictionary<decimal, object> Parametros = dcQueryLogs.getParams();
						Dictionary<decimal, object> pType = dcQueryLogs.getParamType();


						XElement PARAMETROS = new XElement("parametros");
						DCDATABASELOG.Add(PARAMETROS);

						// The int loop index converts to the decimal keys CreateCommand wrote,
						// which run 1..Count without gaps.
						for (int i = 1; i <= Parametros.Count; i++)
						{
							XElement PARAMETRO = new XElement("param");
							string value = Convert.ToString(Parametros[i]);
							string tipo = pType[i].ToString();

							// Types with no case here, such as strings and integers, keep their
							// Convert.ToString text.
							switch (tipo)
							{
								#region formatar Paramentros
								case "Decimal":
									value = ((Decimal)Parametros[i]).ToString(getSettings().NumberFormat);
									break;
								case "Double":
									value = ((Double)Parametros[i]).ToString(getSettings().NumberFormat);
									break;
								case "DateTime":
									value = ((DateTime)Parametros[i]).ToString(MobileContext.Instance.get_BR_DateTimeFormat());
									break;
								case "Binary":
									// Binary values are text-encoded with preparaImagem so they
									// can sit in an XML element.
									value = preparaImagem((byte[])Parametros[i]);
									break;
								#endregion
							}
							
							PARAMETRO.Value = value;
							XAttribute TIPO = new XAttribute("Tipo", tipo);
							PARAMETRO.Add(TIPO);
							PARAMETROS.Add(PARAMETRO);
						}

						xmlDoc = new XElement(("DOC"));
						XElement DCDATACHANGED = new XElement("DCDATACHANGED");
						xmlDoc.Add(DCDATACHANGED);
						XElement SYNC = new XElement("SyncID", syncID.ToString());
						DCDATACHANGED.Add(SYNC);
						XElement ID = new XElement("ID", dcQueryLogs.getID().ToString());
						DCDATACHANGED.Add(ID);
						XElement TABLE = new XElement("TableName", dcQueryLogs.getTableName());
						DCDATACHANGED.Add(TABLE);
						XElement COMMAND = new XElement("Command", dcQueryLogs.getOperation().ToString());
						DCDATACHANGED.Add(COMMAND);

						// Faz a inserção do log no Banco
						saveLog(syncID, dcQueryLogs, xmlDocLog, xmlDoc);
					}
				}

				fil = null;
				dcQueryLogs = null;
				vQueryLogs.Clear();

				#endregion gera o log
			}
			catch (Exception erro)
			{
				// The catch saves the sync ID and the JSON form of both documents, writes an error
				// row for each, and rethrows; the saved text then makes the next failing
				// ExecuteNonQuery call SalvaLogErro.
				syncIDError = syncID;

				// Gere a Stringtxt baseado no XML DOC (necessário para o catch)
				string txtDoc = Newtonsoft.Json.JsonConvert.SerializeXNode(xmlDoc);
				string txtDocLog = Newtonsoft.Json.JsonConvert.SerializeXNode(xmlDocLog);
				stringDocError = txtDoc + txtDocLog;
				
				GravaErroDoLog(syncID, erro, xmlDoc);
				GravaErroDoLog(syncID, erro, xmlDocLog);

				throw erro;
			}
		}

		/// <summary>
		/// Records the inner XML of the document with the error message; the insert is in a
		/// finally, so it runs with an empty log if reading the XML fails, and that read error
		/// still propagates afterwards.
		/// </summary>
		private static void GravaErroDoLog(decimal syncID, Exception erro, XElement xmlDoc)
		{
			string log = "";

			try
			{
				XmlReader xmlIR1DOC = xmlDoc.CreateReader();
				xmlIR1DOC.MoveToContent();
				log = xmlIR1DOC.ReadInnerXml();
			}
			finally
			{
				ArquiteturaRepository.Instance.insertDCLogError(syncID, MobileContext.Instance.getDbid(), erro.Message, log);
			}
		}

		/// <summary>
		/// Stores only the inner XML, without the outer DOC element, as UTF-8 bytes: first the
		/// database-log row, then the data-changed row under the same sync ID.
		/// </summary>
		private static void saveLog(decimal syncID, DCQueryLog dcQueryLogs, XElement xmlDocLog, XElement xmlDoc)
		{
			#region rotina de grava¿¿o do log (parte 1)
			UTF8Encoding encodingLog = new UTF8Encoding();
			//a rotina que cria o texto do log estava gerando um erro na tabela de concorrentes
			//onde o campo obs continha um caractere ilegal ("exato" em japones)
			XmlReader xmlIR1DOCLOG = xmlDocLog.CreateReader();
			xmlIR1DOCLOG.MoveToContent();
			byte[] arrLog = encodingLog.GetBytes(xmlIR1DOCLOG.ReadInnerXml());

			IArquiteturaRepository repo = ArquiteturaRepository.Instance;

			repo.insertDCDataBaseLog(arrLog, (decimal)syncID, (decimal)1);
			#endregion

			#region rotina de grava¿¿o do log (parte 2)
			UTF8Encoding encodingDoc = new UTF8Encoding();
			//a rotina que cria o texto do log estava gerando um erro na tabela de concorrentes
			//onde o campo obs continha um caractere ilegal ("exato" em japones)
			XmlReader xmlIR1DOC = xmlDoc.CreateReader();
			xmlIR1DOC.MoveToContent();
			byte[] arrDoc = encodingDoc.GetBytes(xmlIR1DOC.ReadInnerXml());

			repo.insertDCDataChanged(syncID, dcQueryLogs.getID(), dcQueryLogs.getTableName().ToString(), Convert.ToDecimal(dcQueryLogs.getOperation()), arrDoc);
			#endregion
		}

		/// <summary>
		/// Splits each byte into two nibbles and ORs each with 0x50, giving two characters from
		/// 0x50 to 0x5F per byte; for example 0xA3 becomes 0x5A 'Z' and 0x53 'S', so the output is
		/// twice the input length.
		/// </summary>
		private static string preparaImagem(byte[] oldImage)
		{
			StringBuilder convStr = new StringBuilder();

			int imgLength = oldImage.Length;
			int offSet = 0x50;
			for (int i = 0; i < imgLength; ++i)
			{
				byte oldByte = oldImage[i];
				byte newByte = (byte)(((oldByte >> 4) & 0x0F));
				newByte = (byte)(newByte | offSet);
				byte[] tmpByte = new byte[1];
				tmpByte[0] = newByte;
				convStr.Append(Encoding.UTF8.GetString(tmpByte, 0, 1));
				newByte = (byte)(oldByte & 0x0F);
				newByte = (byte)(newByte | offSet);
				tmpByte[0] = newByte;
				convStr.Append(Encoding.UTF8.GetString(tmpByte, 0, 1));
			}

			return convStr.ToString();
		}

		public bool InTransaction()
		{
			return connection.IsInTransaction;
		}

		public string Database
		{
			get { return connection.DatabasePath; }
		}

		/// <summary>
		/// Closes the shared connection and points the context at dbName inside local storage; the
		/// forced collection and finalizer wait run before the method returns.
		/// </summary>
		public void ChangeDatabase(string dbName)
		{
			MobileConnection.CloseConnection();
			MobileContext.Instance.databasePath = Path.Combine(MobileContext.Instance.getFileSystem().LocalStorage.Path, dbName);
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		/// <summary>
		/// Maps a parameter's runtime type to the tag stored in hpType and read by saveLog's
		/// switch; only the listed types pass, and every other type throws.
		/// </summary>
		private string getTipo(object value)
		{
			switch (value.GetType().FullName)
			{
				case "":
				case "System.DBNull":
				case "System.Char":
				case "System.SByte":
				case "System.UInt16":
				case "System.UInt32":
				case "System.UInt64":
					throw new Exception("Invalid data type");
				case "System.Object":
					return "Binary";
				case "System.Byte[]":
					return "Binary";
				case "System.Boolean":
					return "Boolean";
				case "System.Byte":
					return "Byte";
				case "System.Int16":
					return "Int16";
				case "System.Int32":
					return "Int32";
				case "System.Int64":
					return "Int64";
				case "System.Single":
					return "Single";
				case "System.Double":
					return "Double";
				case "System.Decimal":
					return "Decimal";
				case "System.DateTime":
					return "DateTime";
				case "System.String":
					return "String";
				default:
					throw new Exception("Value is of unknown data type");
			}
		}

		/// <summary>
		/// Rebuilds insert logs for pending IDs from the current table rows, one table at a time,
		/// then empties the pending table; any exception is caught here and not rethrown, so the
		/// pending table is then left as it was.
		/// </summary>
		public void CorrigeLogsNaoGerados()
		{
			string separator = "_L0G_";
			try
			{
				//Pega todos os logs que não foram gerados
				var listLog = AnalisaIdRepository.Instance.GetLogsPendentes();

				if (listLog.Count == 0)
					return;

				// Groups the pending rows by table and keeps the lowest-Id row of each only for
				// table name and order; the primary key is recomputed from the schema below.
				foreach (var tabela in listLog.OrderBy(o => o.Id).GroupBy(lg => lg.Tablename, (key, grp) => grp.FirstOrDefault()).Select(s => new DCTableName
				{
					tableName = s.Tablename,
					primaryKey = s.PrimaryKey,
					ordem = s.Ordem
				}).ToList())
				{
					List<int> indexIgnorarColuna = new List<int>();
					string imagem = "null";
					string cmp = "";

					//Busca as colunas da tabela
					var cols = findColumnsInfo(tabela.tableName);

					if (cols == null || cols?.Count == 0)
						continue;

					// Falls back to "ID" plus the table name when no column is marked pk, so table
					// CLIENTE would give IDCLIENTE.
					tabela.primaryKey = cols.Where(w => w.pk == 1).FirstOrDefault()?.name ?? "ID" + tabela.tableName;

					//Monta um select com a concatenação dos campos da tabela
					for (int i = 0; i < cols.Count; i++)
					{
						// BYTEA columns become the literal 'DBIMG' and their bytes are fetched
						// separately as the image column; with more than one BYTEA column, only
						// the last one's name is kept.
						if ("BYTEA".Equals(cols[i].type.ToUpper()))
						{
							cmp += " 'DBIMG' ";
							imagem = cols[i].name;
						}
						else
						{
							cmp = $"{cmp} ifnull( {cols[i].name}, 'DBNULL') ";
						}

						if (verificaDependenciaCiclica(cols[i].name.ToUpper()))
						{
							indexIgnorarColuna.Add(i);
						}

						// Joins the pieces with the separator, so columns ID, NOME give "ifnull(
						// ID, 'DBNULL') || '_L0G_' || ifnull( NOME, 'DBNULL')" and each row comes
						// back as one text.
						cmp += i == cols.Count - 1 ? "" : $" || '{separator}' || ";
					}

					// Pending IDs are inserted into the IN list as plain comma-separated values.
					string codigos = string.Join(",", listLog.Where(w => w.Tablename == tabela.tableName).Select(s => s.Id).ToArray());
					string query = $"SELECT ({cmp}) as texto, {tabela.primaryKey} as pk, {imagem} as image FROM {tabela.tableName} WHERE {tabela.primaryKey} IN ({codigos})";
					var listvalores = Select<ObjectString>(query, null);

					salvarXml(separator, tabela, cols, indexIgnorarColuna, listvalores);

				}

				AnalisaIdRepository.Instance.LimpaTabela();
			}
			catch (Exception e)
			{
				string ex = e.Message;
			}
		}

		/// <summary>
		/// Splits each row's text back into column values by position, formats them as typed param
		/// elements, and logs one INSERT over all columns under a new sync ID; a value containing
		/// the separator would produce extra pieces and shift the columns after it.
		/// </summary>
		private void salvarXml(string separator, DCTableName tbl, List<PragmaTableInfo> columns, List<int> ignorarCol, List<ObjectString> listvalores)
		{
			bool insertDelete = false;
			decimal syncid;
			string tablename = tbl.primaryKey;
			var allCols = string.Join(",", columns.Select(p => p.name)).ToUpper();
			var allins = "INSERT INTO " + tbl.tableName.ToUpper() + " (" + allCols + ") VALUES (" + interrogacoes(columns.Count) + ")";

			foreach (var l in listvalores)
			{
				syncid = getSyncIDSequencial();
				decimal pk = 0;
				List<string> lstvalues = new List<string>();
				string[] colunas = l.texto.Split(new string[] { separator }, StringSplitOptions.None);
				

				string nulltype = "<param Tipo=\"DBNull\"/>";

				string updt = "UPDATE " + tbl.tableName + " SET ";
				string Cols = "";
				string updadjst = "";
				for (int j = 0; j < colunas.Length; j++)
				{
					// Calls the string overload, which maps the declared SQL type, not the object
					// overload.
					string tipo = getTipo(columns[j].type.ToUpper());
					string val = colunas[j];

					if ("DBIMG".Equals(val))
					{
						if (l.image == null)
						{
							val = "DBNULL";
						}
						else
						{
							val = preparaImagem(l.image);
						}
					}

					if ("DBNULL".Equals(val))
					{
						lstvalues.Add(nulltype);
					}
					else
					{
						if ("DateTime".Equals(tipo))
						{
							val = DateTime.Parse(val).ToString(MobileContext.Instance.get_BR_DateTimeFormat());
						}
						
						if ("Date".Equals(tipo))
						{
							val = DateTime.Parse(val).ToString("dd/MM/yyyy");
							tipo = "DateTime";
						}
						if ("String".Equals(tipo))
						{
							// '&' is replaced first, so the '&' in "&gt;" and "&lt;" is not
							// escaped again.
							val = val.Replace("&", "&amp;").Replace(">", "&gt;").Replace("<", "&lt;");
						}
						lstvalues.Add("<param Tipo=\"" + tipo + "\">" + val + "</param>");
					}
				}
				if (insertDelete)
				{
					Cols = string.Join(",", columns.Select(p => " " + p.name + " = ?").ToList());
					pk = getSyncIDSequencial();

					updt += Cols;
					updt += " WHERE " + tablename + " = ?";
					updadjst = String.Format("<param Tipo=\"Decimal\">{0}</param>", l.pk);

					updt = String.Format("<DCDATABASELOG><syncid>{0}</syncid><consulta>{1}</consulta><parametros>{2}</parametros></DCDATABASELOG>", pk, updt, string.Join("", lstvalues) + updadjst);

					foreach (var i2 in ignorarCol)
					{
						lstvalues[i2] = nulltype;
					}
				}

				// The rebuilt INSERT lists every column and uses one '?' per column, matching the
				// params in column order.
				var xmlIns = "<DCDATABASELOG><syncid>" + syncid.ToString() + "</syncid><consulta>" + allins + "</consulta><parametros>" + string.Join("", lstvalues) + "</parametros></DCDATABASELOG>";
				salvarLogCorrigidos(syncid, l.pk, xmlIns, tbl.tableName, 1);

				if (insertDelete)
					salvarLogCorrigidos(pk, l.pk, updt, tbl.tableName, 2);

			}
		}

		/// <summary>
		/// Builds JsLog insert records from the same concatenated rows that salvarXml uses, but
		/// stores image columns as Base64 text and formats DateTime values as "dd/MM/yyyy H:mm:ss".
		/// </summary>
		private void salvarJson(string separator, DCTableName tbl, List<PragmaTableInfo> columns, List<int> ignorarCol, List<ObjectString> listvalores)
		{
			bool insertDelete = false;

			string tablename = tbl.primaryKey;

			JsLog logIns = new JsLog {
				tabela = tbl.tableName,
				comando = 1,
				primarykey = tablename
			};

			JsLog logDel = new JsLog {
				tabela = tbl.tableName,
				comando = 2,
				primarykey = tablename
			};
			foreach (var l in listvalores)
			{
				getSyncIDSequencial();
				List<JsCampo> lstvalues = new List<JsCampo>();
				string[] colunas = l.texto.Split(new string[] { separator }, StringSplitOptions.None);

				string tipo;
				string val;
				JsCampo nullColuna = new JsCampo {
					tipo = "DBNull",
					valor = null
				};

				for (int j = 0; j < colunas.Length; j++)
				{
					tipo = getTipo(columns[j].type.ToUpper());
					val = colunas[j];

					if ("DBIMG".Equals(val))
					{
						if (l.image == null)
						{
							val = "DBNULL";
						}
						else
						{
							val = Convert.ToBase64String(l.image);
						}
					}

					if ("DBNULL".Equals(val))
					{
						nullColuna.nome = columns[j].name;
						lstvalues.Add(nullColuna);
					}
					else
					{
						if ("DateTime".Equals(tipo))
						{
							val = DateTime.Parse(val).ToString("dd/MM/yyyy H:mm:ss");
						}

						if ("Date".Equals(tipo))
						{
							val = DateTime.Parse(val).ToString("dd/MM/yyyy");
							tipo = "DateTime";
						}

						lstvalues.Add(new JsCampo {
							nome = columns[j].name,
							tipo = tipo,
							valor = val
						});
					}
				}

				if (insertDelete)
				{
					logDel.syncID = getSyncIDSequencial();
					logDel.campos = lstvalues;
					
					foreach (var i2 in ignorarCol)
					{
						nullColuna.nome = columns[i2].name;
						lstvalues[i2] = nullColuna;
					}

				}

				logIns.campos = lstvalues;
				//Salvar no banco
				var repo = ArquiteturaRepository.Instance;
				repo.insertDCLog(logIns);
				if (insertDelete)
					repo.insertDCLog(logDel);
			}
		}

		/// <summary>
		/// Reads the last three digits of the number's text and returns sequencia + those digits -
		/// 1; for 12345 that is 12345 + 345 - 1 = 12689. Text shorter than three characters, null
		/// included, makes Substring throw.
		/// </summary>
		public decimal? getInicioDeFaixa(decimal? sequencia)
		{
			var cnt = 1;
			string tmp = sequencia.ToString();
			decimal id = decimal.Parse(tmp.Substring(tmp.Length - 3));
			decimal? intermediario = sequencia + id;
			decimal _cnt = cnt;
			decimal? retorno = intermediario - _cnt;
			return retorno;
		}

		/// <summary>
		/// Subtracts 1000 minus the last three digits; for 12345 that is 12345 - 655 = 11690.
		/// </summary>
		public decimal? getFinalDeFaixa(decimal? sequencia)
		{
			string tmp = sequencia.ToString();
			decimal id = decimal.Parse(tmp.Substring(tmp.Length - 3));
			var subt = 1000 - id;
			var intermediario = sequencia - subt;
			return intermediario;
		}

		/// <summary>
		/// Builds a placeholder list, so 3 gives "?, ?, ?"; with 0 the Substring length is -2 and
		/// it throws.
		/// </summary>
		public string interrogacoes(int qtde)
		{
			string interrogacoes = "";
			for (int z = 0; z < qtde; z++)
			{
				interrogacoes += "?, ";
			}
			return interrogacoes.Substring(0, interrogacoes.Length - 2);
		}

		/// <summary>
		/// The order of the checks matters: CHAR or TEXT wins first, then a comma is read as
		/// precision and scale, so NUMERIC(10,0) gives Decimal and NUMERIC(10,2) gives Double, and
		/// after that NUMERIC or any INT type gives Decimal; callers pass the type already
		/// upper-cased.
		/// </summary>
		private string getTipo(string sqlitetype)
        {
			//8.2.15: suporte a CHAR.
			if (sqlitetype.Contains("CHAR") || sqlitetype.Contains("TEXT"))
			{
				return "String";
			}
			if (sqlitetype.Contains(","))
			{
				var svc = sqlitetype.Split(',')[1].Split(')')[0];
				if (svc == "0") { return "Decimal"; }
				return "Double";
			}
			if (sqlitetype.Contains("NUMERIC") || sqlitetype.Contains("INT"))
			{
				return "Decimal";
			}
			if (sqlitetype.Contains("DATETIME") || sqlitetype.Contains("DATE"))
			{
				return "DateTime";
			}
			if(sqlitetype.Contains("IMAGE") || sqlitetype.Contains("BYTEA"))
			{
				return "Binary";
			}
			return "String";
		}

		/// <summary>
		/// Returns only the DCTABLENAME row whose upper-cased name is LOCAL.
		/// </summary>
		public List<DCTableName> findTables()
		{
			return Select<DCTableName>("SELECT IDTABLE, TABLENAME, ORDEM, PRIMARYKEY FROM DCTABLENAME WHERE UPPER(TABLENAME) in ('LOCAL')", null);
		}

		public List<PragmaTableInfo> findColumnsInfo(string tablename)
		{
			return Select<PragmaTableInfo>("PRAGMA TABLE_INFO(" + tablename.Trim().ToUpper() + ")", null);
		}

		/// <summary>
		/// Writes the rebuilt log text to the database log with a fixed 1 in its third argument,
		/// then writes a data-changed header for the same sync ID with cmd as the operation.
		/// </summary>
		private void salvarLogCorrigidos(decimal syncID, long id, string log, string tablename, int cmd)
		{
			UTF8Encoding encodingLog = new UTF8Encoding();
			byte[] arr = encodingLog.GetBytes(log);

			IArquiteturaRepository repo = ArquiteturaRepository.Instance;
			repo.insertDCDataBaseLog(arr, (decimal)syncID, (decimal)1);

			//LOG DO DATACHANGED
			String LogDC = getLogDatachangedCorrigido(syncID, id, tablename, cmd);

			encodingLog = new UTF8Encoding();
			arr = encodingLog.GetBytes(LogDC);

			repo.insertDCDataChanged((decimal)syncID, id, tablename, (decimal)cmd, arr);
		}

		private string getLogDatachangedCorrigido(decimal syncID, long id, string tablename, int cmd)
		{
			return String.Format("<DCDATACHANGED><SyncID>{0}</SyncID><ID>{1}</ID><TableName>{2}</TableName><Command>{3}</Command></DCDATACHANGED>", syncID.ToString(), id.ToString(), tablename, cmd);
		}

		/// <summary>
		/// Renumbers all data-changed and database-log pairs into consecutive sync IDs starting at
		/// the smallest one, keeping a temp copy while the tables are rewritten; syncIds 5, 9 and
		/// 12 become 5, 6 and 7, and the stored next ID becomes 8.
		/// </summary>
		private void reordenarSyncid()
		{
			try
			{
				var datachangedrepo = new DCDataChangedRepository();
				var databaselogrepo = new DCDataBaseLogRepository();

				var getAll = datachangedrepo.findOrderId();
				var getAllLog = databaselogrepo.findAll();

				// Min throws on an empty list, and that exception goes out through the rethrow
				// below.
				long sync = getAll.Min(p => p.syncId);

				datachangedrepo.MigraToTemp();
				databaselogrepo.MigraToTemp();

				datachangedrepo.deleteAll();
				databaselogrepo.deleteAll();

				foreach (var logdc in getAll)
				{
					// Each data-changed row is paired with the log that has the same old sync ID
					// before both are reinserted under the new number.
					var logs = getAllLog.FirstOrDefault(p => p.syncid == logdc.syncId);

					IArquiteturaRepository repo = ArquiteturaRepository.Instance;
					repo.insertDCDataBaseLog(logs.log, (decimal)sync, (decimal)1);
					repo.insertDCDataChanged((decimal)sync, logdc.id, logdc.tableName, logdc.command, logdc.xml);

					sync++; ;
				}

				ArquiteturaRepository.Instance.updateSyncID(sync);

				datachangedrepo.DropTemp();
				databaselogrepo.DropTemp();

			}
			catch (Exception ex)
			{
				throw;
			}
		}

		/// <summary>
		/// Returns true only for IDLOCALPADRAO; CorrigeLogsNaoGerados collects the index of that
		/// column for salvarXml.
		/// </summary>
		private bool verificaDependenciaCiclica(string coluna)
        {
			if(coluna == "IDLOCALPADRAO") { return true; }
			return false;
        }
	}
}
