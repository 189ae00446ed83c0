using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de acesso ao banco de dados de CampanhaMarketingObjetivo
    /// </summary>
    public class CampanhaMarketingObjetivoDAO : AbstractDAO<CampanhaMarketingObjetivo>
    {
        /// <summary>
        /// Construtor da classe de acesso ao banco de dados de CampanhaMarketingObjetivo
        /// </summary>
        /// <param name="TransactionDB">Construtor da classe que conecta o banco de dado, preenchendo a propriedade this.TransactionDB</param>
        /// <param name="Controller">Controle de sequencial da tabela</param>
        public CampanhaMarketingObjetivoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Obtém a listagem de CampanhaMarketingObjetivo
        /// </summary>
        /// <param name="IDCampanhaMarketing">ID de CampanhaMarketing dos objetivos a serem retornados</param>
        /// <returns>Listagem de CampanhaMarketingObjetivo</returns>
        public List<CampanhaMarketingObjetivo> GetList(long IDCampanhaMarketing)
        {
            // An ID of zero or less returns the goals of every campaign, with no business group
            // filter. A positive ID restricts the list to that campaign.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CAMPANHAMARKETINGOBJETIVO C";

                // Caso não for informado o id da CampanhaMarketing, traz todos os dados
                if (IDCampanhaMarketing > 0)
                {
                    oSQL.SQL += " WHERE C.IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";
                    oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;
                }

                List<CampanhaMarketingObjetivo> lstCampanhaMarketingObjetivo = oSQL.Open<CampanhaMarketingObjetivo>();

                // The two description fields are filled in memory from the enum values after the
                // rows are read, so every returned goal has them set.
                foreach (CampanhaMarketingObjetivo oCampanhaMarketingObjetivo in lstCampanhaMarketingObjetivo)
                {
                    oCampanhaMarketingObjetivo.ObjetivosCampanhaDescricao = oCampanhaMarketingObjetivo.ObjetivosCampanha.GetEnumDescription();
                    oCampanhaMarketingObjetivo.TipoObjetivoCampanhaDescricao = oCampanhaMarketingObjetivo.TipoObjetivoCampanha.GetEnumDescription();
                }

                return lstCampanhaMarketingObjetivo;
            }
        }

        /// <summary>
        /// Obtém a listagem de CampanhaMarketingObjetivo
        /// </summary>
        /// <param name="IDCampanhaMarketing">ID de CampanhaMarketing dos objetivos a serem retornados</param>
        /// <returns>Listagem de CampanhaMarketingObjetivo</returns>
        public async Task<List<CampanhaMarketingObjetivo>> GetListAsync(long IDCampanhaMarketing)
        {
            // Same rules as the synchronous GetList(long), including the unfiltered result for IDs
            // of zero or less.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CAMPANHAMARKETINGOBJETIVO C";

                // Caso não for informado o id da CampanhaMarketing, traz todos os dados
                if (IDCampanhaMarketing > 0)
                {
                    oSQL.SQL += " WHERE C.IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";
                    oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;
                }

                List<CampanhaMarketingObjetivo> lstCampanhaMarketingObjetivo = await oSQL.OpenAsync<CampanhaMarketingObjetivo>();

                foreach (CampanhaMarketingObjetivo oCampanhaMarketingObjetivo in lstCampanhaMarketingObjetivo)
                {
                    oCampanhaMarketingObjetivo.ObjetivosCampanhaDescricao = oCampanhaMarketingObjetivo.ObjetivosCampanha.GetEnumDescription();
                    oCampanhaMarketingObjetivo.TipoObjetivoCampanhaDescricao = oCampanhaMarketingObjetivo.TipoObjetivoCampanha.GetEnumDescription();
                }

                return lstCampanhaMarketingObjetivo;
            }
        }

        /// <summary>
        /// Obtém a listagem de CampanhaMarketingObjetivo
        /// </summary>
        /// <returns>Listagem de CampanhaMarketingObjetivo</returns>
        public async Task<List<CampanhaMarketingObjetivo>> GetListAsync()
        {
            // Returns the goals of all campaigns with no filter at all, with descriptions filled
            // the same way.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CAMPANHAMARKETINGOBJETIVO C";

                List<CampanhaMarketingObjetivo> lstCampanhaMarketingObjetivo = await oSQL.OpenAsync<CampanhaMarketingObjetivo>();

                foreach (CampanhaMarketingObjetivo oCampanhaMarketingObjetivo in lstCampanhaMarketingObjetivo)
                {
                    oCampanhaMarketingObjetivo.ObjetivosCampanhaDescricao = oCampanhaMarketingObjetivo.ObjetivosCampanha.GetEnumDescription();
                    oCampanhaMarketingObjetivo.TipoObjetivoCampanhaDescricao = oCampanhaMarketingObjetivo.TipoObjetivoCampanha.GetEnumDescription();
                }

                return lstCampanhaMarketingObjetivo;
            }
        }

        /// <summary>
        /// Obtém o CampanhaMarketingObjetivo
        /// </summary>
        /// <param name="IDCampanhaMarketingObjetivo">ID de CampanhaMarketingObjetivo a ser retornado</param>
        /// <param name="IDCampanhaMarketing">ID de CampanhaMarketing do objetivo</param>
        /// <returns>CampanhaMarketingObjetivo com o ID informado como parâmetro</returns>
        public CampanhaMarketingObjetivo Get(long IDCampanhaMarketingObjetivo, long IDCampanhaMarketing)
        {
            // Both IDs must match. A goal ID that belongs to another campaign returns null.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                                FROM CAMPANHAMARKETINGOBJETIVO 
                               WHERE IDCAMPANHAMARKETINGOBJETIVO = @IDCAMPANHAMARKETINGOBJETIVO AND IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";

                oSQL.ParamByName["IDCAMPANHAMARKETINGOBJETIVO"] = IDCampanhaMarketingObjetivo;
                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                CampanhaMarketingObjetivo oCampanhaMarketingObjetivo = oSQL.OpenFirstOrDefault<CampanhaMarketingObjetivo>();
                // Descriptions are filled only when a row was found. A null result is returned
                // unchanged.
                if (oCampanhaMarketingObjetivo != null)
                {
                    oCampanhaMarketingObjetivo.ObjetivosCampanhaDescricao = oCampanhaMarketingObjetivo.ObjetivosCampanha.GetEnumDescription();
                    oCampanhaMarketingObjetivo.TipoObjetivoCampanhaDescricao = oCampanhaMarketingObjetivo.TipoObjetivoCampanha.GetEnumDescription();
                }

                return oCampanhaMarketingObjetivo;

            }
        }

        /// <summary>
        /// Obtém o CampanhaMarketingObjetivo (Assíncrono)
        /// </summary>
        /// <param name="IDCampanhaMarketingObjetivo">ID de CampanhaMarketingObjetivo a ser retornado</param>
        /// <param name="IDCampanhaMarketing">ID de CampanhaMarketing do objetivo</param>
        /// <returns>CampanhaMarketingObjetivo com o ID informado como parâmetro</returns>
        public async Task<CampanhaMarketingObjetivo> GetAsync(long IDCampanhaMarketingObjetivo, long IDCampanhaMarketing)
        {
            // Same rules as Get. Both IDs must match, and descriptions are filled only for a found
            // row.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                                FROM CAMPANHAMARKETINGOBJETIVO 
                               WHERE IDCAMPANHAMARKETINGOBJETIVO = @IDCAMPANHAMARKETINGOBJETIVO AND IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";

                oSQL.ParamByName["IDCAMPANHAMARKETINGOBJETIVO"] = IDCampanhaMarketingObjetivo;
                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                CampanhaMarketingObjetivo oCampanhaMarketingObjetivo = await oSQL.OpenFirstOrDefaultAsync<CampanhaMarketingObjetivo>();
                if (oCampanhaMarketingObjetivo != null)
                {
                    oCampanhaMarketingObjetivo.ObjetivosCampanhaDescricao = oCampanhaMarketingObjetivo.ObjetivosCampanha.GetEnumDescription();
                    oCampanhaMarketingObjetivo.TipoObjetivoCampanhaDescricao = oCampanhaMarketingObjetivo.TipoObjetivoCampanha.GetEnumDescription();
                }

                return oCampanhaMarketingObjetivo;
            }
        }

        /// <summary>
        /// Salva o CampanhaMarketingObjetivo
        /// </summary>
        /// <param name="CampanhaMarketingObjetivo">CampanhaMarketingObjetivo a ser persistido</param>
        public void Salvar(CampanhaMarketingObjetivo CampanhaMarketingObjetivo)
        {
            base.SaveChanges(CampanhaMarketingObjetivo);
        }

        /// <summary>
        /// Salva o CampanhaMarketingObjetivo (Assíncrono)
        /// </summary>
        /// <param name="CampanhaMarketingObjetivo">CampanhaMarketingObjetivo a ser persistido</param>
        public async Task SalvarAsync(CampanhaMarketingObjetivo CampanhaMarketingObjetivo)
        {
            await base.SaveChangesAsync(CampanhaMarketingObjetivo);
        }

        /// <summary>
        /// Remove o CampanhaMarketingObjetivo
        /// </summary>
        /// <param name="IDCampanhaMarketingObjetivo">CampanhaMarketingObjetivo a ser removido</param>
        public void Remover(long IDCampanhaMarketingObjetivo)
        {
            base.Remove(IDCampanhaMarketingObjetivo);
        }
    }
}
