/*
 * Builds the device side of a sync exchange and manages the database files around it. initContext
 * fills a request XML node with credentials, the stored database id, version, clock, network
 * adapters and, for an existing base, GPS points from a file. Other methods copy a new or demo
 * database into a temp file, point the sync connection at it, and later copy the temp file over
 * database.db. Typed string values from sync payloads are turned back into objects by
 * GetObjectValue. The shared instance's flags (novaBase, enviarDados, enviarLogs) decide which
 * steps run, and failures are added to mensagens instead of being thrown.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using CRM_Mobile.Data;
using CRM_Mobile.Domain;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.item;
using com.pelnedex.crm.domain.dcdatachanged;
using com.pelnedex.crm.domain.resultado;
using com.pelnedex.crm.arquitetura.repository.sincronizacao;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
	public class DCSincronizacao
	{
		/// <summary>
		/// Created on the first read of Instance and reused afterward; the constructor is public,
		/// so separately created objects do not share this state.
		/// </summary>
		private static DCSincronizacao _Instance;

		public static DCSincronizacao Instance {
			get {
				if (_Instance == null) {
					_Instance = new DCSincronizacao ();
				}
				return _Instance;
			}
		}

		//	INICIOS PROPRIEDADES
		//
		public long dbid { get; set; }
		public long idSync { get; set; }
		public bool novaBase { get; set; }
		public bool enviarDados { get; set; }
		public bool enviarLogs { get; set; }
		public bool sincronizarDados { get; set; }
		public bool sincronizacaoNecesaria { get; set; }
		/// <summary>
		/// idErro and campoErro get one entry each per geraXml call, so equal positions describe
		/// the same generated document.
		/// </summary>
		public List<Object> idErro { get; set; } = new List<Object>();
		public List<Object> campoErro { get; set; } = new List<Object>();
		/// <summary>
		/// Collects error items from the catch blocks below; callers must inspect it because those
		/// methods return normally after a failure.
		/// </summary>
		public List<ItemSinc> mensagens { get; set; } = new List<ItemSinc>();
		public bool modoDemonstracao;
		public string logAtual = string.Empty;
		public string TIPO_DISPOSITIVO = "UNK";
		//
		//	FIM PROPRIEDADES
		//
		public DCSincronizacao ()
		{
		}

		/// <summary>
		/// Adds children to the caller's objNode and returns that same node. Any exception is
		/// recorded in mensagens, and the node is returned holding whatever was added before the
		/// failure.
		/// </summary>
		public async Task<XElement> initContext (XElement objNode,
			string login, string senha,
			string versaoCRM, string tipoDispositivo, string timezone, long pocketSync, Dictionary<string,string> adaptadoresDeRede)
		{
			try {


				this.TIPO_DISPOSITIVO = tipoDispositivo;
				dbid = getDBID ();

				objNode.Add (new XElement ("Login", login));
				objNode.Add (new XElement ("Password", senha));
				// A new base always sends -1, whatever id is stored; getDBID also yields -1 when
				// nothing is stored.
				objNode.Add (new XElement ("DBID", (novaBase == true ? -1 : dbid)));
				objNode.Add (new XElement ("NEXT", getInicioProxSequence ()));
				objNode.Add (new XElement ("VERSION", versaoCRM));
				objNode.Add (new XElement ("SYNC", pocketSync));
				objNode.Add (new XElement ("Filtrar", "TRUE"));
				objNode.Add (new XElement ("MODULO", DCProperties.getInstance().getModulo()));
				// Minutes and seconds are not zero-padded, so 09:05:07 is written as "09:5:7".
				objNode.Add (new XElement ("DATA_HORA", CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.ToString("dd-MM-yy HH:m:s")));
				objNode.Add (new XElement ("DATA_HORA_ZONE", timezone));
				objNode.Add (new XElement ("ISPOCKET", "POCKET"));
				objNode.Add(new XElement ("TIPO_DISPOSITIVO", TIPO_DISPOSITIVO));
				// Each dictionary key becomes an element name, so a key that is not a valid XML
				// name throws and lands in the catch block.
				if (adaptadoresDeRede.Count > 0) {
					XElement adaptadores = new XElement ("ADAPTERS");
					foreach (KeyValuePair<string, string> item in adaptadoresDeRede) {
						adaptadores.Add (new XElement (item.Key, item.Value));
					}
					objNode.Add (adaptadores);
				}
	

				if (!novaBase)
				{
					// GPS points are sent only for an existing base; the whole file is decoded as
					// UTF-8 into one PONTOS element.
					if (await DCUtils.ExisteArquivo("gps.txt"))
					{
						using(Stream file = await DCUtils.AbrirArquivo("gps.txt", PCLStorage.FileAccess.Read)){
							Byte[] btBytes = new Byte[file.Length];
							file.Read (btBytes, 0, btBytes.Length);
							file.Dispose();
							string regGps = new UTF8Encoding (true).GetString (btBytes, 0, btBytes.Length);
							objNode.Add (new XElement ("PONTOS", regGps));
						}

					}
				}

				// ENVIAR_DADOS is present only when enviarDados is set; otherwise the element is
				// omitted entirely.
				if (enviarDados)
					objNode.Add (new XElement ("ENVIAR_DADOS", "1"));

				return objNode;

			} catch (Exception e) {
				mensagens.Add (new ItemSinc () { 
					descricao = "Ocorreu um erro durante a inicialização. Reinicie a sincronização." + e.Message, 
					erro = true
				});
				return objNode;
			}

		}

        /// <summary>
        /// Returns true when the temp table may be rebuilt. It returns false while sending data or
        /// logs, or when the user's RECEBERDADOSMULTISELECAO is 1. Otherwise it drops the table if
        /// it exists and returns true.
        /// </summary>
        public Boolean DropaTempProdutoVigente() {
            if (enviarDados) return false;

            if (enviarLogs) return false;

            //validação: se for vendedor que possui seleção múltipla então não deve deletar a tabela 
            //de produtos vigentes sendo usada pela gestão de pedidos
            int qtdRegistrosTempProdutoVigente = DCConnectionSinc.GetConnectionSinc().ExecuteScalar<Int32>(
                    "SELECT COALESCE(RECEBERDADOSMULTISELECAO, 0) AS RECEBERDADOSMULTISELECAO " +
                    "FROM USUARIO WHERE IDUSUARIO = ?", MobileContext.Instance.getIdUsuario(), "");
            //caso positivo, deve se manter as informações de produtos vigentes
            if(qtdRegistrosTempProdutoVigente == 1) return false;

            //validação: somente se houver temp_produtosvigentesporusuario
            bool existsTableTempProdutosVigentesPorUsuario = MobileConnection.connection.Query<Resultado>
                                                             (
                                                               "SELECT name as resultado " +
                                                               "FROM sqlite_master " +
                                                               "WHERE type = 'table' " +
                                                               "AND LOWER(name) = 'temp_produtosvigentesporusuario' "
                                                             )?.Count > 0;
            // No table means nothing to drop, but creation is still allowed.
            if (!existsTableTempProdutosVigentesPorUsuario) return true;

            DCUtils.Executa("DROP TABLE TEMP_PRODUTOSVIGENTESPORUSUARIO", null, false);

            return true;
        }

        /// <summary>
        /// Recreates the temp table empty only when DropaTempProdutoVigente allowed it; that method
        /// checks the same two flags again.
        /// </summary>
        public void CriaTabelaTempProdutoVigente() {
            if (enviarDados) return;

			if (enviarLogs) return;

			if (DropaTempProdutoVigente())
			{
				DCUtils.Executa(@"CREATE TABLE [TEMP_PRODUTOSVIGENTESPORUSUARIO](
                                                [IDTEMP_PRODUTOSVIGENTESPORUSUARIO] INTEGER PRIMARY KEY,
                                                [IDUSUARIO] NUMERIC(18, 0),
                                                [IDPRODUTOSUPERIOR] NUMERIC(18, 0),
                                                [IDPRODUTO] NUMERIC(18, 0),
                                                [CODIGO] NUMERIC(18, 0),
                                                [DESCRICAO] NVARCHAR(200),
                                                [QUANTIDADEFRACAO] NUMERIC(10, 4),
                                                [IDCLASSEDEPRODUTO] NUMERIC(18, 0),
                                                [DESCRICAOCLASSEDEPRODUTO] NVARCHAR(80),
                                                [IDCONDICAODEPAGAMENTO] NUMERIC(18, 0),
                                                [PERCENTUALCORRECAOCONDICAODEPAGAMENTO] NUMERIC(6, 3),
                                                [DESCRICAOCONDICAODEPAGAMENTO] NVARCHAR(80),
                                                [IDTABELADEPRECO] NUMERIC(18, 0),
                                                [DESCRICAOTABELADEPRECO] NVARCHAR(80),
                                                [IDITEMTABELADEPRECO] NUMERIC(18, 0),
                                                [PRECOITEMTABELADEPRECO] NUMERIC(18, 5),
                                                [PRECOMAXIMOTABELADEPRECO] NUMERIC(18, 5),
                                                [PRECOMINIMOITEMTABELADEPRECO] NUMERIC(18, 5),
                                                [DESCONTOMAXIMOTEMTABELADEPRECO] NUMERIC(6, 3),
                                                [IDFILIAL] NUMERIC(18, 0),
                                                [IDLOCAL] NUMERIC(18, 0),
                                                [MAXIMODIASVENCIMENTO] NUMERIC(4, 0),
                                                [IDFILIAISESTOQUEVENCIDO] VARCHAR(200))", null, true);
			}
        }

        /// <summary>
        /// Any repository failure becomes an error message that includes the exception text.
        /// </summary>
        public void limpaDCBLOG()
		{
			try
			{
				SincronizacaoRepository.Instance.deleteDCSyncLog();
			}catch (Exception e)
			{
				String msg = "Ocorreu erro na deleção dos log´s!" + Environment.NewLine;
				msg += "Motivo: " + e.Message;

				this.mensagens.Add (new ItemSinc () {
					descricao = msg, erro = true
				});
			}
		}

		/// <summary>
		/// Wraps one DCDataChanged record as DOC/DCDATACHANGED with SyncID, ID, TableName and
		/// Command, then returns it as UTF-8 bytes. Every call also appends to idErro and
		/// campoErro.
		/// </summary>
		public Byte[] geraXml(DCDataChanged reg){
			XElement myNode = new XElement ("DOC");

			XElement table = new XElement ("DCDATACHANGED");
			myNode.Add (table);

			XElement ID_ = new XElement ("SyncID", reg.syncId.ToString());
			table.Add (ID_);

			XElement ID__ = new XElement ("ID", reg.id.ToString());
			table.Add (ID__);

			XElement NAME = new XElement ("TableName", reg.tableName);
			table.Add (NAME);

			XElement COMMAND = new XElement ("Command", reg.command.ToString());
			table.Add (COMMAND);

			UTF8Encoding e = new UTF8Encoding ();
			idErro.Add ("0");
            campoErro.Add("xml da tabela: " + reg.tableName);
			return myNode.GetBytes (e);
		}

		/// <summary>
		/// Runs only when the sync connection is not already on databaseNewTemp.db, so repeated
		/// calls do not recopy. A present databaseNew.db replaces any old temp copy. The connection
		/// is switched to the temp name even when no source file exists.
		/// </summary>
		public async Task connectDataBaseNew()
		{
			string pathDatabaseNew = "databaseNew.db";
			string databaseNewTemp = "databaseNewTemp.db";

			if (!DCConnectionSinc.GetConnectionSinc().Database.EndsWith(databaseNewTemp))
			{
				if (await DCUtils.ExisteArquivo(pathDatabaseNew)) {

					if (await DCUtils.ExisteArquivo(databaseNewTemp)) {
						await DCUtils.ExcluirArquivo (databaseNewTemp);
					}

					await DCUtils.CopiarArquivo (pathDatabaseNew, databaseNewTemp);
				}
				
				DCConnectionSinc.GetConnectionSinc().ChangeDatabase(databaseNewTemp);

				if (novaBase)
				{
					// A new base gets its schema updated right after the connection points at the
					// temp file.
					AtualizacaoDB.AtualizaBancoDeDados (null, null);
				}
			}
		}

		/// <summary>
		/// Same steps as connectDataBaseNew, but using the demo file pair.
		/// </summary>
		public async Task connectDataBaseDemo()
		{
			string pathDatabaseDemo = "databaseDemo.db";
			string databaseDemoTemp = "databaseDemoTemp.db";

			if (!DCConnectionSinc.GetConnectionSinc().Database.EndsWith(databaseDemoTemp))
			{
				if (await DCUtils.ExisteArquivo(pathDatabaseDemo)) {

					if (await DCUtils.ExisteArquivo(databaseDemoTemp)) {
						await DCUtils.ExcluirArquivo (databaseDemoTemp);
					}

					await DCUtils.CopiarArquivo (pathDatabaseDemo, databaseDemoTemp);
				}
				
				DCConnectionSinc.GetConnectionSinc().ChangeDatabase(databaseDemoTemp);

				if (novaBase)
				{
					AtualizacaoDB.AtualizaBancoDeDados (null, null);
				}
			}
		}

		public void setDBID(long dbid, long idusuario) {
			// The two middle arguments are always stored as 0.
			SincronizacaoRepository.Instance.insertDbid(dbid, 0, 0, idusuario);
		}

		public long getDBID() {

			long dbid = SincronizacaoRepository.Instance.findDbid() ?? -1;

			return dbid;
		}


		/// <summary>
		/// Returns the text "true" when no sequence start is stored or it is 0, and "false"
		/// otherwise; initContext sends it as NEXT.
		/// </summary>
		public string getInicioProxSequence() {

			long proxseq = SincronizacaoRepository.Instance.findInicioProxSequence() ?? 0;

			if (proxseq == 0) {
				return "true";
			}

			return "false";
		}

		public static decimal getLastIdDCLogState() {

			// A missing value becomes 0, and the long is widened to decimal on return.
			long DCLOGSTATE = SincronizacaoRepository.Instance.findLastIdDCLogState() ?? 0;

			return DCLOGSTATE;
		}

		/// <summary>
		/// Edits the elements in place, replacing each CR and each LF with a space, so "a\r\nb"
		/// becomes "a  b" with two spaces.
		/// </summary>
		public void TrataXmlDoc(IEnumerable<XElement> xElement) {
			foreach (XElement i in xElement) 
				i.Value = i.Value.Replace ("\n", " ").Replace ("\r", " ");
		}

		/// <summary>
		/// Maps a type name to a parsed value. "DBNull" and any unlisted name give null, and parse
		/// errors from the conversions propagate to the caller.
		/// </summary>
		public static Object GetObjectValue(string valor, string tipo) {


			switch (tipo) {
				case "Decimal":
					return MobileContext.Instance.ConvertStringToDecimal (valor);
				case "String":
					return valor;
				case "DateTime":
					// Dates are parsed with the format provider returned by MobileContext, not the
					// device culture.
					return Convert.ToDateTime (valor, MobileContext.Instance.get_BR_DateTimeFormat());
				case "DBNull":
					return null;
				case "Double":
					return MobileContext.Instance.ConvertStringToDouble (valor);
				case "Int32":
					return Convert.ToInt32 (valor);
				// Binary values go through GetBinaryByte, and an empty decoded array is returned
				// as null.
				case "Image":
				case "Binary":
					if(valor == null)
						return null;
					Byte[] bArray = GetBinaryByte (valor, new UTF8Encoding ());
					if (bArray.Length > 0)
						return bArray;
					else
						return null;
				case "Int64":
					return Convert.ToInt64 (valor);
				default:
					return null;
			}


		}

		/// <summary>
		/// Pairs up the encoded bytes and keeps the low four bits of each, the first as the high
		/// half. For "12", 0x31 and 0x32 give 0x10 | 0x02 = 0x12. An odd byte count makes the
		/// second read in the last pair run past the array and throw.
		/// </summary>
		public static Byte[] GetBinaryByte(String value, Encoding e) {
			Byte[] bArray = e.GetBytes (value);
			Byte[] bFinal = new Byte[bArray.Length / 2];

			for (int z = 0; z < bArray.Length; z++) {
				int shifted = ((bArray [z] & 0x0F) << 4);
				z++;
				int thisbyte = (bArray [z] & 0x0F);
				byte newbyte = (byte)(shifted | thisbyte);
				Byte[] nByte = new Byte[1];
				nByte [0] = newbyte;
				// z was already advanced once inside the loop, so (z - 1) / 2 maps pair 0,1 to 0
				// and pair 2,3 to 1.
				bFinal [(z - 1) / 2] = nByte [0];
			}

			return bFinal;
		}

		/// <summary>
		/// Points the connection at database.db first, then replaces database.db with a copy of
		/// databaseNewTemp.db and deletes the temp file. Nothing is replaced when the temp file is
		/// absent, and errors go to mensagens.
		/// </summary>
		public async Task renameDataBaseNew()
		{
			try
			{
				string databaseNewTemp = "databaseNewTemp.db";
				string database = "database.db";

				DCConnectionSinc.GetConnectionSinc().ChangeDatabase(database);
					
				if (await DCUtils.ExisteArquivo(databaseNewTemp)) {

					if (await DCUtils.ExisteArquivo(database)) {
						await DCUtils.ExcluirArquivo (database);
					}

					await DCUtils.CopiarArquivo(databaseNewTemp, database);
					await DCUtils.ExcluirArquivo(databaseNewTemp);
				}

			}catch(Exception e) {
				this.mensagens.Add (new ItemSinc () {
					descricao = "Ocorreu um erro ao substituir o banco de dados. " + e.Message, erro = true
				});
			}
		}

		
	    /// <summary>
	    /// Same replacement, but from databaseNewSync.db; the connection is switched only when
	    /// database.db already exists.
	    /// </summary>
	    public async Task renameDataBaseNewsncy()
		{
			try
			{
				string databaseNewTemp = "databaseNewSync.db";
				string database = "database.db";

				if (await DCUtils.ExisteArquivo(database))
				{
					DCConnectionSinc.GetConnectionSinc().ChangeDatabase(database);
				}


				if (await DCUtils.ExisteArquivo(databaseNewTemp)) {

					if (await DCUtils.ExisteArquivo(database)) {
						await DCUtils.ExcluirArquivo (database);
					}

					await DCUtils.CopiarArquivo(databaseNewTemp, database);
					await DCUtils.ExcluirArquivo(databaseNewTemp);
				}

			}catch(Exception e) {
				this.mensagens.Add (new ItemSinc () {
					descricao = "Ocorreu um erro ao substituir o banco de dados. " + e.Message, erro = true
				});
			}
		}

		public async Task ControleNewSync(IEnumerable<Type> types) 
		{
		}
	}
}
