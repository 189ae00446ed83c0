/*
 * Manages the reasons an opportunity is not closed, stored in OPORTUNIDADE_MOTIVO, and works out
 * which of them a given user may pick. Most reads alias the underscored columns and return
 * OportunidadeMotivo lists. The per-user query is built by one private helper and shared by its
 * sync and async callers. Checks such as whether opportunities reference a motive, or whether a
 * description is already taken, are plain queries that return bool, and writes go through
 * AbstractDAO.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.entidades;
using CRM.DAO.contexto;
using System.Threading.Tasks;
using System;

namespace CRM.DAO.dao
{
    public class OportunidadeMotivoDAO : AbstractDAO<OportunidadeMotivo>
    {
        public OportunidadeMotivoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<OportunidadeMotivo> GetAsync(long ID)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT IDOPORTUNIDADE_MOTIVO,
                                    DESCRICAO,
                                    PESO,
                                    COMUNICA_SUPERIOR as COMUNICASUPERIOR,
                                    COMUNICA_CRIADOR as COMUNICACRIADOR,
                                    COMUNICA_TODOS_SUPERIORES as COMUNICATODOSSUPERIORES,
                                    ATIVO
                               FROM OPORTUNIDADE_MOTIVO 
                               WHERE OPORTUNIDADE_MOTIVO.IDOPORTUNIDADE_MOTIVO = {0}", ID);

                return await oSQL.OpenFirstOrDefaultAsync<OportunidadeMotivo>(false);
            }
        }

        /// <summary>
        /// Deletes nothing. It returns true only when no OPORTUNIDADE row references the motive,
        /// and false when at least one does.
        /// </summary>
        public bool RemoverMotivoNaoFechamento(long IDMotivo)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT * FROM OPORTUNIDADE WHERE IDOPORTUNIDADE_MOTIVO = @IDOPORTUNIDADE_MOTIVO";

                oSQL.ParamByName["IDOPORTUNIDADE_MOTIVO"] = IDMotivo;

                // The opportunity rows are mapped to OportunidadeMotivo only to be counted; their
                // content is never read.
                List<OportunidadeMotivo> lista = oSQL.Open<OportunidadeMotivo>();

                if (lista.Count > 0)
                    return false;
                else
                    return true;
            }
        }
        /// <summary>
        /// Returns every motive, inactive ones included, with no filter or ordering.
        /// </summary>
        public List<OportunidadeMotivo> GetMotivosNaoFechamento()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDOPORTUNIDADE_MOTIVO,
                                    DESCRICAO,
                                    PESO,
                                    COMUNICA_SUPERIOR as COMUNICASUPERIOR,
                                    COMUNICA_CRIADOR as COMUNICACRIADOR,
                                    COMUNICA_TODOS_SUPERIORES as COMUNICATODOSSUPERIORES,
                                    ATIVO
                               FROM OPORTUNIDADE_MOTIVO";

                return oSQL.Open<OportunidadeMotivo>();
            }
        }

        public List<OportunidadeMotivo> GetMotivosNaoFechamentoByUsuario(long IDUsuario)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = ConsultaGetMotivosNaoFechamentoByUsuario();

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<OportunidadeMotivo>();
            }
        }

        public async Task<List<OportunidadeMotivo>> GetMotivosNaoFechamentoByUsuarioAsync(long IDUsuario)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = ConsultaGetMotivosNaoFechamentoByUsuario();

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return await oSQL.OpenAsync<OportunidadeMotivo>(false);
            }
        }

        private string ConsultaGetMotivosNaoFechamentoByUsuario()
        {
            // The first half takes active motives linked to a business area the user belongs to,
            // with today inside the link's validity. A null DATAFIMVIGENCIA becomes the current
            // date, so an open-ended link that started yesterday still counts. The second half
            // takes active motives with no area link at all, which every user gets. UNION drops
            // rows found by both halves. A motive linked only to areas the user lacks appears in
            // neither half.
            return @"SELECT DISTINCT " + GetStringPersistableAttributes("OM") + @" FROM OPORTUNIDADE_MOTIVO OM
	                                INNER  JOIN OPORTUNIDADEMOTIVOAREADENEGOCIO AN ON OM.IDOPORTUNIDADE_MOTIVO = AN.IDOPORTUNIDADEMOTIVO
	                                INNER JOIN USUARIOAREADENEGOCIO UAN ON AN.IDAREADENEGOCIO = UAN.IDAREADENEGOCIO AND UAN.IDUSUARIO = @IDUSUARIO 
	                                WHERE DATE(CURRENT_DATE) BETWEEN DATE(AN.DATAINICIOVIGENCIA) AND DATE(COALESCE(AN.DATAFIMVIGENCIA,CURRENT_DATE))
                                    AND OM.ATIVO = 1
	                                UNION
                                SELECT DISTINCT " + GetStringPersistableAttributes("OM") + @" FROM OPORTUNIDADE_MOTIVO OM
	                                LEFT  JOIN OPORTUNIDADEMOTIVOAREADENEGOCIO AN ON OM.IDOPORTUNIDADE_MOTIVO = AN.IDOPORTUNIDADEMOTIVO
	                                WHERE AN.IDOPORTUNIDADEMOTIVOAREADENEGOCIO IS NULL
                                    AND OM.ATIVO = 1";
        }



        public async Task SalvarAsync(OportunidadeMotivo OportunidadeMotivo)
        {
            await SaveChangesAsync(OportunidadeMotivo);
        }

        public void Excluir(long IDOportunidadeMotivo)
        {
            Remove(IDOportunidadeMotivo);
        }

        /// <summary>
        /// True when PreparaSQLGet's query finds any row. With a null Descricao it checks that the
        /// id exists. With a description it checks whether another motive already uses it: for id 5
        /// and "preço" it is true if motive 8 is named "PREÇO", since ILIKE ignores case, and false
        /// if only motive 5 has that name.
        /// </summary>
        public bool PossuiMotivoDescricao(long IdMotivo, string Descricao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IdMotivo, Descricao);
                return oSQL.Open<OportunidadeMotivo>().Count() > 0;
            }
        }

        /// <summary>
        /// WHERE 1 = 1 lets conditions be appended with AND. With no IdMotivo neither branch
        /// applies, and the query returns every motive.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IdMotivo = null, string Descricao = null)
        {
            oSQL.SQL = @"SELECT IDOPORTUNIDADE_MOTIVO,
                                    DESCRICAO
                            FROM OPORTUNIDADE_MOTIVO
                           WHERE 1 = 1 ";

            if (IdMotivo.HasValue && Descricao == null)
            {
                oSQL.SQL += " AND IDOPORTUNIDADE_MOTIVO = @IDOPORTUNIDADE_MOTIVO ";
                oSQL.ParamByName["IDOPORTUNIDADE_MOTIVO"] = IdMotivo;
            }

            if (IdMotivo.HasValue && Descricao != null)
            {
                oSQL.SQL += " AND IDOPORTUNIDADE_MOTIVO <> @IDOPORTUNIDADE_MOTIVO AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDOPORTUNIDADE_MOTIVO"] = IdMotivo;
            }
        }

        /// <summary>
        /// Same columns as GetMotivosNaoFechamento, limited to ATIVO = 1.
        /// </summary>
        public List<OportunidadeMotivo> GetMotivosNaoFechamentoAtivos()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDOPORTUNIDADE_MOTIVO,
                                    DESCRICAO,
                                    PESO,
                                    COMUNICA_SUPERIOR as COMUNICASUPERIOR,
                                    COMUNICA_CRIADOR as COMUNICACRIADOR,
                                    COMUNICA_TODOS_SUPERIORES as COMUNICATODOSSUPERIORES,
                                    ATIVO
                               FROM OPORTUNIDADE_MOTIVO OM WHERE ATIVO = 1";

                return oSQL.Open<OportunidadeMotivo>();
            }
        }
    }
}
