/*
 * Stores KPIAtendimento rows and supplies the service data that feeds them. Reads and writes by
 * key go through the generic AbstractDAO helpers. The user filter, latest-record and existence
 * checks run their own SQL on KPIATENDIMENTO through the constructor's transaction. The two
 * date-range queries read ATENDIMENTO, PARCEIRO and activity sources and return container rows
 * instead of entities. Both return null without touching the database when Contexto reports a
 * Smart context. Each sync method has an async twin with identical SQL.
 */
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace CRM.DAO.dao
{
    public class KPIAtendimentoDAO : AbstractDAO<KPIAtendimento>
    {
        public KPIAtendimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
            base(TransactionDB, Controller) { }

        public async Task<KPIAtendimento> GetAsync(long IDKPIAtendimento) { return await GetGenericAsync(IDKPIAtendimento, null, null); }
        public KPIAtendimento Get(long IDKPIAtendimento) { return GetGeneric(IDKPIAtendimento); }
        public List<KPIAtendimento> GetByUsuario(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes() + @"
                            FROM KPIATENDIMENTO
                            WHERE IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                return oSQL.Open<KPIAtendimento>();
            }
        }
        public async Task<List<KPIAtendimento>> GetByUsuarioAsync(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes() + @"
                            FROM KPIATENDIMENTO
                            WHERE IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                return await oSQL.OpenAsync<KPIAtendimento>(false);
            }
        }
        /// <summary>
        /// Sorting by IDKPIATENDIMENTO descending and keeping one row picks the record with the
        /// highest ID; GetUltimoRegistro below does the same synchronously.
        /// </summary>
        public async Task<KPIAtendimento> GetUltimoRegistroAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
	                            FROM KPIATENDIMENTO
                                ORDER BY IDKPIATENDIMENTO DESC LIMIT 1";
                return await oSQL.OpenFirstOrDefaultAsync<KPIAtendimento>(false);
            }
        }
        public KPIAtendimento GetUltimoRegistro()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
	                            FROM KPIATENDIMENTO
                                ORDER BY IDKPIATENDIMENTO DESC LIMIT 1";
                return oSQL.OpenFirstOrDefault<KPIAtendimento>();
            }
        }
        /// <summary>
        /// Unlike JustificativaDAO.Salvar, no ID is assigned here; the entity goes to
        /// SaveChangesAsync as it is.
        /// </summary>
        public async Task Salvar(KPIAtendimento KPIAtendimento) { await SaveChangesAsync(KPIAtendimento); }

        public void Excluir(long IDKPIAtendimento) { Remove(IDKPIAtendimento); }

        /// <summary>
        /// Returns one row per service in the range, carrying its user, the date part of
        /// DATACADASTRO and the partner's CLIENTENAOCLIENTE flag. The inner join with
        /// SP_PARCEIROUSUARIO() keeps only services whose user and partner pair appears in that
        /// function's result.
        /// </summary>
        public async Task<List<ContainerKPIAtendimentoConsulta>> GetDados(DateTime DataInicio, DateTime DataFim)
        {
            // The Smart context is signalled by null rather than an empty list, so callers must
            // test for null before iterating.
            if (Contexto.Instance.ContextoSmart())
                return null;

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT A.IDUSUARIO, A.DATACADASTRO::DATE AS DATACADASTRO, P.CLIENTENAOCLIENTE AS CLIENTE
	                            FROM ATENDIMENTO A
		                            INNER JOIN SP_PARCEIROUSUARIO() SP ON A.IDUSUARIO = SP.IDUSUARIO AND A.IDPARCEIRO = SP.IDPARCEIRO
		                            INNER JOIN PARCEIRO P ON A.IDPARCEIRO = P.IDPARCEIRO
	                            WHERE A.DATACADASTRO BETWEEN @DATAINICIO AND @DATAFIM";

                // BETWEEN includes both bounds and compares the full timestamp, so a DataFim at
                // midnight leaves out services registered later that same day.
                oSQL.ParamByName["DATAINICIO"] = DataInicio;
                oSQL.ParamByName["DATAFIM"] = DataFim;
                return await oSQL.OpenAsync<ContainerKPIAtendimentoConsulta>(false);
            }
        }

        /// <summary>
        /// Consulta atendimentos realizando join com a view_atividades e PVPedido para retornar os atendimentos que possuem atividades ou têm pedido
        /// </summary>
        /// <param name="DataInicio"></param>
        /// <param name="DataFim"></param>
        /// <returns></returns>
        public async Task<List<ContainerKPIAtendimentoConsulta>> GetAtendimentosComAtividades(DateTime DataInicio, DateTime DataFim)
        {
            if (Contexto.Instance.ContextoSmart())
                return null;

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // Activities from VIEW_ATIVIDADES and orders from PVPEDIDO are merged into one
                // shape: each order is tagged 'PVPEDIDO' and its IDPVPEDIDO becomes IDATIVIDADE.
                // UNION removes exact duplicate rows. Each row is then joined to its service and
                // partner, so rows whose IDATENDIMENTO matches no service are dropped. Only
                // partners with CLIENTENAOCLIENTE = 1 are kept.
                oSQL.SQL = @"SELECT ATIVIDADE.*, P.IDPARCEIRO, P.NOME, P.CLIENTENAOCLIENTE FROM (
	                        SELECT IDATIVIDADE, TIPO_ATIVIDADE, DATA_REALIZADA, ID_USUARIO_EVENTO, IDATENDIMENTO FROM VIEW_ATIVIDADES
	                        WHERE DATA_REALIZADA BETWEEN @DATAINICIO AND @DATAFIM
	                        UNION
	                        SELECT IDPVPEDIDO AS IDATIVIDADE, 'PVPEDIDO' AS TIPO_ATIVIDADE, DATAHORACADASTRO AS DATA_REALIZADA, IDUSUARIOCADASTRO AS ID_USUARIO_EVENTO, IDATENDIMENTO FROM PVPEDIDO 
	                        WHERE DATAHORACADASTRO BETWEEN @DATAINICIO AND @DATAFIM
                        ) ATIVIDADE
                        INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = ATIVIDADE.IDATENDIMENTO
                        INNER JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO
                        WHERE P.CLIENTENAOCLIENTE = 1
";
                // These two parameters serve both halves of the UNION, so activities and orders
                // share one date window.
                oSQL.ParamByName["DATAINICIO"] = DataInicio;
                oSQL.ParamByName["DATAFIM"] = DataFim;
                return await oSQL.OpenAsync<ContainerKPIAtendimentoConsulta>(false);
            }
        }

        public async Task<bool> ExistemRegistros()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // The count is aliased CHAVEINT so that it maps onto EntidadeGenerica.ChaveInt.
                // The result is true when at least one KPIATENDIMENTO row exists.
                oSQL.SQL = @"SELECT COUNT(IDKPIATENDIMENTO) AS CHAVEINT
	                            FROM KPIATENDIMENTO";

                return (await oSQL.OpenAsync<EntidadeGenerica>(false)).FirstOrDefault().ChaveInt > 0;
            }
        }

    }
}
