/*
 * Reads and writes rows of the COTACAOBLOQUEIO table through parameterized SQL. Each method opens
 * its own disposable query object bound to TransactionDB, so its work joins the transaction, if
 * any, given to the constructor. The read methods map result columns onto CotacaoBloqueio, and one
 * of them joins the reason, item, product and formulator tables to add descriptive text. Salvar
 * picks insert or update by first looking the row up with Get, and every write reports success
 * only when exactly one row was affected. A last query tells whether a given user holds an active
 * process role on the step of a pending block of a quotation.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CotacaoBloqueioDAO : AbstractDAO<CotacaoBloqueio>
    {
        /// <summary>
        /// Both arguments default to null and are handed unchanged to the AbstractDAO constructor,
        /// which decides what a missing transaction or controller means.
        /// </summary>
        public CotacaoBloqueioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
            base(TransactionDB, Controller)
        {
        }

        public List<CotacaoBloqueio> GetCotacaoBloqueios()
        {
            using ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB);

            // Returns every block with no filter, ordered by key so repeated calls list rows in
            // the same order.
            SQLQuery.SQL = @"SELECT C.IDCOTACAOBLOQUEIO,
                                    C.IDCOTACAO,
                                    C.IDCOTACAOITEM,
                                    C.IDMOTIVOBLOQUEIOCOTACAO,
                                    C.IDETAPAPROCESSO,
                                    C.DATAHORABLOQUEIO,
                                    C.SITUACAO,
                                    C.IDUSUARIOAPROVACAO,
                                    C.DATAHORAAPROVACAO,
                                    C.OBSERVACAO
                               FROM COTACAOBLOQUEIO C 
                              ORDER BY C.IDCOTACAOBLOQUEIO";

            return SQLQuery.Open<CotacaoBloqueio>();
        }

        public List<CotacaoBloqueio> GetCotacaoBloqueios(long IDCotacao)
        {
            using ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB);

            // Same column list as the unfiltered overload, so both map onto CotacaoBloqueio the
            // same way.
            SQLQuery.SQL = @"SELECT C.IDCOTACAOBLOQUEIO,
                                    C.IDCOTACAO,
                                    C.IDCOTACAOITEM,
                                    C.IDMOTIVOBLOQUEIOCOTACAO,
                                    C.IDETAPAPROCESSO,
                                    C.DATAHORABLOQUEIO,
                                    C.SITUACAO,
                                    C.IDUSUARIOAPROVACAO,
                                    C.DATAHORAAPROVACAO,
                                    C.OBSERVACAO
                               FROM COTACAOBLOQUEIO C 
                               WHERE C.IDCOTACAO = @IDCOTACAO
                              ORDER BY C.IDCOTACAOBLOQUEIO";
            SQLQuery.ParamByName["IDCOTACAO"] = IDCotacao;

            return SQLQuery.Open<CotacaoBloqueio>();
        }

        /// <summary>
        /// IDCotacaoItem defaults to -1, which the SQL reads as "all items": calling with (10)
        /// returns every block of quotation 10, while (10, 7) keeps only rows whose IDCOTACAOITEM
        /// is 7. IDETAPAPROCESSO, the approval user and date, and OBSERVACAO are not selected, so
        /// those properties are not filled from this query.
        /// </summary>
        public List<CotacaoBloqueio> GetCotacaoBloqueios_AprovacaoCotacao(long IDCotacao, long IDCotacaoItem = -1)
        {
            using ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB);

            // The inner JOIN drops any block whose reason row is missing. The LEFT JOINs keep
            // blocks that have no item or whose item has no product, and DESCRICAOITEM then falls
            // back to the formulator's formulacao. USING needs the join column to carry the same
            // name in both tables. Rows come out in block time order rather than key order.
            SQLQuery.SQL = @"SELECT 
                                CB.IDCOTACAOBLOQUEIO 
                                , CB.IDCOTACAO
                                , CB.IDCOTACAOITEM
                                , CB.DATAHORABLOQUEIO
                                , CB.IDMOTIVOBLOQUEIOCOTACAO
                                , CB.SITUACAO
                                , MO.DESCRICAO AS MOTIVOBLOQUEIOCOTACAO
                                , CASE WHEN PROD.DESCRICAO IS NOT NULL THEN PROD.DESCRICAO ELSE FORM.formulacao END AS DESCRICAOITEM
                            FROM 
                                COTACAOBLOQUEIO CB
                                JOIN MOTIVOBLOQUEIOCOTACAO MO USING (IDMOTIVOBLOQUEIOCOTACAO)
                                LEFT JOIN COTACAOITEM CI USING (IDCOTACAOITEM)
                                LEFT JOIN PRODUTO PROD USING (IDPRODUTO)
                                LEFT JOIN FORMULADOR FORM USING (IDFORMULADOR)
                            WHERE
                                CB.IDCOTACAO = @IDCOTACAO
                                AND (@IDCOTACAOITEM = -1 OR CB.IDCOTACAOITEM = @IDCOTACAOITEM)
                            ORDER BY
                                CB.DATAHORABLOQUEIO";

            SQLQuery.ParamByName["IDCOTACAO"] = IDCotacao;
            // Both parameters are bound even when the item filter is -1, because the SQL compares
            // @IDCOTACAOITEM in either case.
            SQLQuery.ParamByName["IDCOTACAOITEM"] = IDCotacaoItem;

            return SQLQuery.Open<CotacaoBloqueio>();
        }

        public bool Salvar(CotacaoBloqueio CotacaoBloqueio)
        {
            // An extra round trip decides the branch. The key is never generated here: an ID
            // absent from the table is inserted exactly as set on the entity, so callers must
            // assign IDCotacaoBloqueio before saving a new block.
            if (Get(CotacaoBloqueio.IDCotacaoBloqueio) == null)
            {
                return Inserir(CotacaoBloqueio);
            }

            return Atualizar(CotacaoBloqueio);
        }

        public CotacaoBloqueio Get(long IDCotacaoBloqueio)
        {
            using ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB);

            SQLQuery.SQL = @"SELECT C.IDCOTACAOBLOQUEIO,
                                    C.IDCOTACAO,
                                    C.IDCOTACAOITEM,
                                    C.IDMOTIVOBLOQUEIOCOTACAO,
                                    C.IDETAPAPROCESSO,
                                    C.DATAHORABLOQUEIO,
                                    C.SITUACAO,
                                    C.IDUSUARIOAPROVACAO,
                                    C.DATAHORAAPROVACAO,
                                    C.OBSERVACAO
                               FROM COTACAOBLOQUEIO C 
                              WHERE C.IDCOTACAOBLOQUEIO = @IDCOTACAOBLOQUEIO";
            SQLQuery.ParamByName["IDCOTACAOBLOQUEIO"] = IDCotacaoBloqueio;

            // Yields null when no row has the key, and Salvar reads that null as "not stored yet".
            return SQLQuery.OpenFirstOrDefault<CotacaoBloqueio>();
        }

        public bool Inserir(CotacaoBloqueio CotacaoBloqueio)
        {
            using ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB);

            // Every column, including the key, comes straight from the entity.
            SQLQuery.SQL = @"INSERT 
                               INTO COTACAOBLOQUEIO (IDCOTACAOBLOQUEIO, 
                                                     IDCOTACAO, 
                                                     IDCOTACAOITEM, 
                                                     IDMOTIVOBLOQUEIOCOTACAO,
                                                     IDETAPAPROCESSO, 
                                                     DATAHORABLOQUEIO, 
                                                     SITUACAO, 
                                                     IDUSUARIOAPROVACAO, 
                                                     DATAHORAAPROVACAO, 
                                                     OBSERVACAO)
                             VALUES (@IDCOTACAOBLOQUEIO,
                                     @IDCOTACAO,
                                     @IDCOTACAOITEM,
                                     @IDMOTIVOBLOQUEIOCOTACAO,
                                     @IDETAPAPROCESSO,
                                     @DATAHORABLOQUEIO,
                                     @SITUACAO,
                                     @IDUSUARIOAPROVACAO,
                                     @DATAHORAAPROVACAO,
                                     @OBSERVACAO)";
            SQLQuery.ParamByName["IDCOTACAOBLOQUEIO"] = CotacaoBloqueio.IDCotacaoBloqueio;
            SQLQuery.ParamByName["IDCOTACAO"] = CotacaoBloqueio.IDCotacao;
            SQLQuery.ParamByName["IDCOTACAOITEM"] = CotacaoBloqueio.IDCotacaoItem;
            SQLQuery.ParamByName["IDMOTIVOBLOQUEIOCOTACAO"] = CotacaoBloqueio.IDMotivoBloqueioCotacao;
            SQLQuery.ParamByName["IDETAPAPROCESSO"] = CotacaoBloqueio.IDEtapaProcesso;
            SQLQuery.ParamByName["DATAHORABLOQUEIO"] = CotacaoBloqueio.DataHoraBloqueio;
            SQLQuery.ParamByName["SITUACAO"] = CotacaoBloqueio.Situacao;
            SQLQuery.ParamByName["IDUSUARIOAPROVACAO"] = CotacaoBloqueio.IDUsuarioAprovacao;
            SQLQuery.ParamByName["DATAHORAAPROVACAO"] = CotacaoBloqueio.DataHoraAprovacao;
            SQLQuery.ParamByName["OBSERVACAO"] = CotacaoBloqueio.Observacao;

            // True only when exactly one row was inserted.
            return SQLQuery.ExecSQL() == 1;
        }

        public bool Atualizar(CotacaoBloqueio CotacaoBloqueio)
        {
            using ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB);

            // The key is left out of SET, so it cannot be changed through this method. All other
            // columns are overwritten, so the entity must carry complete values. An object read by
            // GetCotacaoBloqueios_AprovacaoCotacao would write whatever its unfilled approval,
            // step and note properties hold.
            SQLQuery.SQL = @"UPDATE COTACAOBLOQUEIO 
                                SET IDCOTACAO = @IDCOTACAO,
                                    IDCOTACAOITEM = @IDCOTACAOITEM,
                                    IDMOTIVOBLOQUEIOCOTACAO = @IDMOTIVOBLOQUEIOCOTACAO,
                                    IDETAPAPROCESSO = @IDETAPAPROCESSO,
                                    DATAHORABLOQUEIO = @DATAHORABLOQUEIO,
                                    SITUACAO = @SITUACAO,
                                    IDUSUARIOAPROVACAO = @IDUSUARIOAPROVACAO,
                                    DATAHORAAPROVACAO = @DATAHORAAPROVACAO,
                                    OBSERVACAO = @OBSERVACAO
                              WHERE IDCOTACAOBLOQUEIO = @IDCOTACAOBLOQUEIO";
            SQLQuery.ParamByName["IDCOTACAO"] = CotacaoBloqueio.IDCotacao;
            SQLQuery.ParamByName["IDCOTACAOITEM"] = CotacaoBloqueio.IDCotacaoItem;
            SQLQuery.ParamByName["IDMOTIVOBLOQUEIOCOTACAO"] = CotacaoBloqueio.IDMotivoBloqueioCotacao;
            SQLQuery.ParamByName["IDETAPAPROCESSO"] = CotacaoBloqueio.IDEtapaProcesso;
            SQLQuery.ParamByName["DATAHORABLOQUEIO"] = CotacaoBloqueio.DataHoraBloqueio;
            SQLQuery.ParamByName["SITUACAO"] = CotacaoBloqueio.Situacao;
            SQLQuery.ParamByName["IDUSUARIOAPROVACAO"] = CotacaoBloqueio.IDUsuarioAprovacao;
            SQLQuery.ParamByName["DATAHORAAPROVACAO"] = CotacaoBloqueio.DataHoraAprovacao;
            SQLQuery.ParamByName["OBSERVACAO"] = CotacaoBloqueio.Observacao;

            // The key is bound last, but parameters are matched by name, so the order of these
            // assignments does not matter.
            SQLQuery.ParamByName["IDCOTACAOBLOQUEIO"] = CotacaoBloqueio.IDCotacaoBloqueio;

            // Returns false when no row matches the key, for example after the block was removed
            // by Excluir.
            return SQLQuery.ExecSQL() == 1;
        }

        public bool Excluir(long IDCotacaoBloqueio)
        {
            using ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB);

            SQLQuery.SQL = @"DELETE FROM COTACAOBLOQUEIO WHERE IDCOTACAOBLOQUEIO = @IDCOTACAOBLOQUEIO";
            SQLQuery.ParamByName["IDCOTACAOBLOQUEIO"] = IDCotacaoBloqueio;

            // False when the key is not present, since zero rows are deleted.
            return SQLQuery.ExecSQL() == 1;
        }

        public bool TemCotacaoBloqueioPendenteParaUsuario(long IDCotacao, long IDUsuarioAprovador)
        {
            using ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB);

            // Walks from the block to its process step, then to the links between that step and
            // roles, then to the users in those roles. Only the active step, active links and
            // active memberships of the given user count. LIMIT 1 stops at the first match because
            // only existence matters, and the key is aliased CHAVE so the row fits
            // EntidadeGenerica.
            SQLQuery.SQL = @"SELECT
                                CB.IDCOTACAOBLOQUEIO AS CHAVE
                            FROM
                                COTACAOBLOQUEIO CB
                                JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
                                JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                                JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                            WHERE 
                                PPU.ATIVO = 1
                                AND EP.ATIVO = 1
                                AND EPP.ATIVO = 1
                                AND PPU.IDUSUARIO = @IDUSUARIO
                                AND CB.IDCOTACAO = @IDCOTACAO
                                AND CB.SITUACAO = @SITUACAOPENDENTE
                            LIMIT 1";
            SQLQuery.ParamByName["IDUSUARIO"] = IDUsuarioAprovador;
            SQLQuery.ParamByName["IDCOTACAO"] = IDCotacao;
            // Situacao is compared against the text of the enum member's name, so renaming
            // CotacaoBloqueioSituacao.Pendente would change which rows match.
            SQLQuery.ParamByName["SITUACAOPENDENTE"] = CotacaoBloqueioSituacao.Pendente.ToString();

            // Any returned row means the user can act on at least one pending block of this
            // quotation.
            return SQLQuery.Open<EntidadeGenerica>().Count > 0;
        }
    }
}
