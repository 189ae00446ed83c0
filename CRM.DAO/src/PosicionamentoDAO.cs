/*
 * Data access for Posicionamento records in the POSICIONAMENTO table: a save that stamps creation
 * data on first insert, lookups by id or id list, an existence check, listings that can be limited
 * to active rows, and a direct delete. Get relies on AbstractDAO's GetGeneric, and
 * isOperacaoInserir builds on Get to tell new records from existing ones. The sync and async
 * listings build their SQL differently, so their columns and row order can differ.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    public class PosicionamentoDAO : AbstractDAO<Posicionamento>
    {
        public PosicionamentoDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public void Salvar(Posicionamento Posicionamento)
        {            
            // The creation date and user are set only when the record does not exist yet, so an
            // update keeps the original stamps; they are set before SaveChanges so that the insert
            // writes them.
            if (!GetGenericExists(Posicionamento))
            {
                Posicionamento.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                Posicionamento.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }

            this.SaveChanges(Posicionamento);
        }

        public bool isOperacaoInserir(Posicionamento Posicionamento)

        {
            // True when Get finds no row for the record's id, meaning a save would insert it.
            if (this.Get(Posicionamento.IdPosicionamento) == null)

            {
                return true;
            }

            else

            {
                return false;

            }

        }

        public List<Posicionamento> GetListPosicionamento(bool apenasAtivos = false)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // WHERE 1 = 1 lets the optional ATIVO filter be appended with AND; this query has
                // no ORDER BY, so the row order is left to the database.
                oSQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes() + @"
                            FROM POSICIONAMENTO
                            WHERE 1 = 1" + (apenasAtivos ? " AND ATIVO = 1" : "");
                return oSQL.Open<Posicionamento>();
            }
        }

        public async System.Threading.Tasks.Task<List<Posicionamento>> GetListPosicionamentoaAsync(bool apenasAtivos = false)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Passes only apenasAtivos, so no id or description filter is added and the rows
                // come back sorted by DESCRICAO.
                PreparaSQLGet(oSQL, apenasAtivos: apenasAtivos);
                return await oSQL.OpenAsync<Posicionamento>();
            }
        }

        /// <summary>
        /// Builds a SELECT * with optional filters: an id alone matches that id, an id with a
        /// description excludes that id and matches DESCRICAO case-insensitively through ILIKE, and
        /// a description without an id adds no filter.
        /// </summary>
        private void PreparaSQLGet(DAO.interfaces.ISQLQuery oSQL, long? IdPOSICIONAMENTO = null, string Descricao = null, bool apenasAtivos = false)
        {
            oSQL.SQL = @"SELECT *
                            FROM POSICIONAMENTO
                           WHERE 1 = 1 ";

            if (IdPOSICIONAMENTO.HasValue && Descricao == null)
            {
                oSQL.SQL += " AND IDPOSICIONAMENTO = @IDPOSICIONAMENTO ";
                oSQL.ParamByName["IDPOSICIONAMENTO"] = IdPOSICIONAMENTO;
            }

            if (IdPOSICIONAMENTO.HasValue && Descricao != null)
            {
                oSQL.SQL += " AND IDPOSICIONAMENTO <> @IDPOSICIONAMENTO AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDPOSICIONAMENTO"] = IdPOSICIONAMENTO;
            }

            if (apenasAtivos)
            {
                oSQL.SQL += " AND ATIVO = 1";
            }

            // ORDER BY is appended last, after every filter, so any new condition has to be added
            // before this line.
            oSQL.SQL += " ORDER BY DESCRICAO";
        }

        public Posicionamento Get(long IdPosicionamento)
        {
            return this.GetGeneric(IdPosicionamento);
        }

        public List<Posicionamento> GetListByListIDPosicionamento(List<long> ListIdPosicionamento)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM POSICIONAMENTO
                                WHERE IDPOSICIONAMENTO IN(" + string.Join(",", ListIdPosicionamento) + @")";
                return oSQL.Open<Posicionamento>();
            }
        }

        public bool GetExistsByIDPosicionamento(long IdPosicionamento)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT IDPOSICIONAMENTO, 
                                     CODIGO,  
                                     DESCRICAO, 
                                     ATIVO
                              FROM POSICIONAMENTO  
                              WHERE IDPOSICIONAMENTO = @IDPOSICIONAMENTO";
                oSQL.ParamByName["IDPOSICIONAMENTO"] = IdPosicionamento;
                return oSQL.OpenFirstOrDefault<int>() > 0;
            }
        }

        public void Excluir(long IdPosicionamento)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"DELETE FROM POSICIONAMENTO WHERE IDPOSICIONAMENTO = @IDPOSICIONAMENTO";
                oSQL.ParamByName["IDPOSICIONAMENTO"] = IdPosicionamento;
                oSQL.ExecSQL();
            }
        }


    }
}
