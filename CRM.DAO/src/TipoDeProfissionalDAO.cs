using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO for TIPODEPROFISSIONAL rows. Every read builds its SQL through PreparaSQLGet, and each
    /// query object is disposed when its using block ends.
    /// </summary>
    public class TipoDeProfissionalDAO : AbstractDAO<TipoDeProfissional>
    {
        /// <summary>
        /// Construtor padrão
        /// </summary>
        /// <param name="TransactionDB">Transação a ser utilizada no DAO</param>
        /// <param name="Controller">Controlador de sequências para uso no DAO</param>
        public TipoDeProfissionalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Carrega a lista de todos os tipos de profissional
        /// </summary>
        /// <returns>Lista de tipos de profissional cadastrados</returns>
        public List<TipoDeProfissional> GetListTipoDeProfissional()
        {
            // This synchronous list never adds the ATIVO filter, so inactive types are always
            // included. Use the async overload to get only active ones.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<TipoDeProfissional>();
            }
        }

        /// <summary>
        /// Carrega a lista de todos os tipos de profissional
        /// </summary>
        /// <returns>Lista de tipos de profissional cadastrados</returns>
        public async Task<List<TipoDeProfissional>> GetListTipoDeProfissionalAsync(bool somenteAtivos = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, null, null, somenteAtivos);
                return await oSQL.OpenAsync<TipoDeProfissional>();
            }
        }

        /// <summary>
        /// Recupera o tipo de profissional pelo valor de sua chave primaria
        /// </summary>
        /// <param name="IdTipoDeProfissional">Valor da chave primária</param>
        /// <returns>Objeto Tipo de Profissional</returns>
        public TipoDeProfissional GetTipoDeProfissionalPorId(long IdTipoDeProfissional)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IdTipoDeProfissional, null);
                return oSQL.Open<TipoDeProfissional>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Recupera o tipo de profissional pelo valor de sua chave primaria
        /// </summary>
        /// <param name="IdTipoDeProfissional">Valor da chave primária</param>
        /// <returns>Objeto Tipo de Profissional</returns>
        public async Task<TipoDeProfissional> GetTipoDeProfissionalPorIdAsync(long IdTipoDeProfissional)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IdTipoDeProfissional, null);
                // FirstOrDefault yields null when no row has the given id.
                return (await oSQL.OpenAsync<TipoDeProfissional>()).ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// Verifica se existe um tipo de profissional com o mesmo nome, comparação é uppercase
        /// </summary>
        /// <param name="Descricao">Descrição do tipo de prfissional</param>
        /// <returns>Variavel de controle para verificação das descrições</returns>
        public bool PossuiTipoDeProfissionalDescricao(long IdTipoProfissional, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The record's own id is excluded, so saving a record with its current description
                // is not reported as a duplicate. A null Descricao takes the id-equality branch
                // instead and only reports whether the id exists.
                PreparaSQLGet(oSQL, IdTipoProfissional, Descricao);
                return oSQL.Open<TipoDeProfissional>().Count() > 0;
            }
        }

        /// <summary>
        /// Persiste a entidade escolhida
        /// </summary>
        /// <param name="TipoDeProfissional">Entidade a ser salva</param>
        public void Salvar(TipoDeProfissional TipoDeProfissional)
        {
            SaveChanges(TipoDeProfissional);
        }

        /// <summary>
        /// Persiste a entidade escolhida
        /// </summary>
        /// <param name="TipoDeProfissional">Entidade a ser salva</param>
        public async Task SalvarAsync(TipoDeProfissional TipoDeProfissional)
        {
            await SaveChangesAsync(TipoDeProfissional);
        }

        /// <summary>
        /// Remove a entidade escolhida com a chave primária indicada do banco de dados
        /// </summary>
        /// <param name="IdTipoDeProfissional">Chave primária do tipo de profissional</param>
        public void Excluir(long IdTipoDeProfissional)
        {
            Remove(IdTipoDeProfissional);
        }

        /// <summary>
        /// Prepara a SQL de acordo com os parâmetros indicados
        /// </summary>
        /// <param name="oSQL">SQL para ser Preparada</param> 
        /// <param name="IdTipoDeProfissional">Id do tipo de profissional informado</param>
        /// <param name="Descricao">Descrição do tipo de profissional escolhido</param>

        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IdTipoDeProfissional = null, string Descricao = null, bool apenasAtivos = false)
        {
            // "WHERE 1 = 1" lets each optional filter below be appended with a leading AND.
            oSQL.SQL = @"SELECT *
                            FROM TIPODEPROFISSIONAL
                           WHERE 1 = 1 ";
            // With neither an id nor a description, no filter is added and the whole table is
            // returned.
            if (IdTipoDeProfissional != null && Descricao == null)
            {
                oSQL.SQL += " AND IDTIPODEPROFISSIONAL = @IDTIPODEPROFISSIONAL ";
                oSQL.ParamByName["IDTIPODEPROFISSIONAL"] = IdTipoDeProfissional;
            }

            // ILIKE compares case-insensitively, so "Tecnico" and "TECNICO" count as the same
            // description. A % or _ typed in the description still acts as a wildcard.
            if (IdTipoDeProfissional != null && Descricao != null)
            {

                oSQL.SQL += " AND IDTIPODEPROFISSIONAL <> @IDTIPODEPROFISSIONAL " + " AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDTIPODEPROFISSIONAL"] = IdTipoDeProfissional;

            }

            // This is applied on top of whichever branch ran above. ATIVO must equal 1, so a NULL
            // flag counts as inactive.
            if (apenasAtivos)
            {
                oSQL.SQL += " AND ATIVO = 1";
            }
          
        }

    }
}
