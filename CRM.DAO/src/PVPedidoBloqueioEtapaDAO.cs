/*
 * Reads and writes PVPEDIDOBLOQUEIOETAPA rows, each tied to a PVPEDIDO by IDPVPEDIDO and carrying
 * a SITUACAO code, a DATAHORA and an IDREGRAETAPA. Most queries select rows for one order or an
 * array of orders, filtered by SITUACAO values or by DATAHORA against another moment, such as a
 * role entry's registration time or an approval time. Key lookups, existence checks, saving and
 * deleting go through AbstractDAO, and SalvarAsync stamps the current time and user on rows not
 * yet stored. Several queries come in sync and async pairs with the same SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PVPedidoBloqueioEtapaDAO : AbstractDAO<Entidades.entidades.PVPedidoBloqueioEtapa>
    {
        public PVPedidoBloqueioEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async Task<Entidades.entidades.PVPedidoBloqueioEtapa> GetAsync(long IDPVPedidoBloqueioEtapa)
        {
            return await GetGenericAsync(IDPVPedidoBloqueioEtapa);
        }
        /// <summary>
        /// Builds an entity carrying only the key, since GetGenericExistsAsync takes an entity
        /// rather than an ID.
        /// </summary>
        public async Task<bool> GetExists(long IDPVPedidoBloqueioEtapa)
        {
            return await GetGenericExistsAsync(new PVPedidoBloqueioEtapa { IDPVPedidoBloqueioEtapa = IDPVPedidoBloqueioEtapa });
        }
        public Entidades.entidades.PVPedidoBloqueioEtapa Get(long IDPVPedidoBloqueioEtapa)
        {
            return GetGeneric(IDPVPedidoBloqueioEtapa);
        }
        /// <summary>
        /// Keeps rows with SITUACAO 1, bound as a parameter. The IDs are joined into the IN list as
        /// text: {10, 11} becomes "IN (10, 11)", and an empty array becomes "IN ()".
        /// </summary>
        public List<Entidades.entidades.PVPedidoBloqueioEtapa> GetListPendentesByPedido(long[] IDsPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("BLO")}
                                FROM
	                                PVPEDIDOBLOQUEIOETAPA BLO
                                WHERE
	                                BLO.SITUACAO = @SITUACAO
	                                AND BLO.IDPVPEDIDO IN ({string.Join(", ", IDsPedido)})";
                oSQL.ParamByName["SITUACAO"] = 1;

                return oSQL.Open<Entidades.entidades.PVPedidoBloqueioEtapa>();
            }
        }
        /// <summary>
        /// Returns a row of the order whose DATAHORA is later than the DATAHORACADASTRO of the
        /// user's active PAPELPROCESSOUSUARIO entry for the given IDFILIAL and IDPAPELPROCESSO. The
        /// subquery is compared as a single value; when no entry matches it is NULL, the comparison
        /// is never true and no row comes back. With no ORDER BY, which qualifying row comes first
        /// is left to the database.
        /// </summary>
        public Entidades.entidades.PVPedidoBloqueioEtapa GetByPedidoFilialUsuario(long IDPVPedido, long IDFilial, long IDPapelProcesso, long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("BLO")}
                                FROM
	                                PVPEDIDOBLOQUEIOETAPA BLO                                
                                WHERE
	                                BLO.IDPVPEDIDO = @IDPVPEDIDO
	                                AND 
                                    BLO.DATAHORA > (SELECT PPU.DATAHORACADASTRO
	                                                FROM PAPELPROCESSO PP
	                                                JOIN PAPELPROCESSOUSUARIO PPU
	                                                ON PPU.IDPAPELPROCESSO = PP.IDPAPELPROCESSO
                                                            AND PPU.IDFILIAL = @IDFILIAL
                                                            AND PPU.IDPAPELPROCESSO = @IDPAPELPROCESSO
                                                            AND PPU.ATIVO = 1
                                                            AND PPU.IDUSUARIO = @IDUSUARIO) ";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["IDPAPELPROCESSO"] = IDPapelProcesso;
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.OpenFirstOrDefault<Entidades.entidades.PVPedidoBloqueioEtapa>();
            }
        }

        /// <summary>
        /// Builds the SITUACAO list with string.Format instead of parameters: placeholders 1, 2 and
        /// 3 take 2, 4 and 3, giving "SITUACAO IN (2, 4, 3)", and placeholder 4 takes the
        /// comma-joined order IDs. No ParamByName is set, so the SQL text is complete before Open
        /// runs.
        /// </summary>
        public List<Entidades.entidades.PVPedidoBloqueioEtapa> GetListPedidoParaNotificacao(long[] IDsPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"  SELECT
	                                {0}
                                FROM
	                                PVPEDIDOBLOQUEIOETAPA BLO
                                WHERE
	                                BLO.SITUACAO IN ({1}, {2}, {3})
	                                AND BLO.IDPVPEDIDO IN ({4})",
                    GetStringPersistableAttributes("BLO"),
                    2,
                    4,
                    3,
                    string.Join(", ", IDsPedido));
                
                return oSQL.Open<Entidades.entidades.PVPedidoBloqueioEtapa>();
            }
        }
        /// <summary>
        /// Async and sync forms below share the same SQL and return every row of the order,
        /// unfiltered by SITUACAO.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Entidades.entidades.PVPedidoBloqueioEtapa>> GetListByPedidoAsync(long IDPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("BLO")}
                                FROM
	                                PVPEDIDOBLOQUEIOETAPA BLO
                                WHERE
	                                BLO.IDPVPEDIDO = @IDPVPEDIDO";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPedido;

                return await oSQL.OpenAsync<Entidades.entidades.PVPedidoBloqueioEtapa>();
            }
        }
        public List<Entidades.entidades.PVPedidoBloqueioEtapa> GetListByPedido(long IDPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("BLO")}
                                FROM
	                                PVPEDIDOBLOQUEIOETAPA BLO
                                WHERE
	                                BLO.IDPVPEDIDO = @IDPVPEDIDO";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPedido;

                return oSQL.Open<Entidades.entidades.PVPedidoBloqueioEtapa>();
            }
        }
        /// <summary>
        /// Only a row not yet stored gets DataHora and IDUsuario from the session context; an
        /// existing row keeps the values it carries, so saving it again does not move its
        /// timestamp. The existence check runs synchronously and completes before the awaited save
        /// starts.
        /// </summary>
        public async Task SalvarAsync(Entidades.entidades.PVPedidoBloqueioEtapa PVPedidoBloqueioEtapa)
        {
           if(!GetGenericExists(PVPedidoBloqueioEtapa))
            {
                PVPedidoBloqueioEtapa.DataHora = Contexto.Instance.DataHoraAtual;
                PVPedidoBloqueioEtapa.IDUsuario = Contexto.Instance.IDUsuario;
            }

            await SaveChangesAsync(PVPedidoBloqueioEtapa);
        }
        public void Excluir(long IDPVPedidoBloqueioEtapa)
        {
            Remove(IDPVPedidoBloqueioEtapa);
        }
        /// <summary>
        /// Finds a row of the order stamped strictly after DataAprovacao with SITUACAO 1 or 4; a
        /// row stamped exactly at DataAprovacao is not matched. With several matches and no ORDER
        /// BY, which one is returned is unspecified.
        /// </summary>
        public async Task<PVPedidoBloqueioEtapa> GetByPedidoPosteriorAUmaEtapaBloqueio(long IDPVPedido, DateTime DataAprovacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("BLO")}
                                FROM
	                                PVPEDIDOBLOQUEIOETAPA BLO
                                WHERE
	                                BLO.IDPVPEDIDO = @IDPVPEDIDO
	                                AND BLO.DATAHORA > @DATAAPROVACAO
	                                AND BLO.SITUACAO IN (1,4)";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                oSQL.ParamByName["DATAAPROVACAO"] = DataAprovacao;

                return await oSQL.OpenFirstOrDefaultAsync<Entidades.entidades.PVPedidoBloqueioEtapa>();
            }
        }

        /// <summary>
        /// Blocking twin of the method above with the same SQL; change both together.
        /// </summary>
        public PVPedidoBloqueioEtapa GetByPedidoPosteriorAUmaEtapaBloqueioSync(long IDPVPedido, DateTime DataAprovacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("BLO")}
                                FROM
	                                PVPEDIDOBLOQUEIOETAPA BLO
                                WHERE
	                                BLO.IDPVPEDIDO = @IDPVPEDIDO
	                                AND BLO.DATAHORA > @DATAAPROVACAO
	                                AND BLO.SITUACAO IN (1,4)";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                oSQL.ParamByName["DATAAPROVACAO"] = DataAprovacao;

                return oSQL.OpenFirstOrDefault<Entidades.entidades.PVPedidoBloqueioEtapa>();
            }
        }

        /// <summary>
        /// Selects IDREGRAETAPA as CHAVE into EntidadeGenerica and counts the loaded list, so every
        /// matching row is fetched just to be counted. True means at least one row references the
        /// given IDREGRAETAPA.
        /// </summary>
        public bool ExisteRegistroComIDRegraEtapa(long IDRegraEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT
                                    BLO.IDREGRAETAPA AS CHAVE
                                FROM
                                    PVPEDIDOBLOQUEIOETAPA BLO
                                WHERE
                                    BLO.IDREGRAETAPA = @IDREGRAETAPA";

                oSQL.ParamByName["IDRegraEtapa"] = IDRegraEtapa;

                return oSQL.Open<EntidadeGenerica>().Count > 0;
            }
        }
    }
}
