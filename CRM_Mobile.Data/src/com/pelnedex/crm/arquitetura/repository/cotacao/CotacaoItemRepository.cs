/*
 * Reads and writes quotation items (COTACAOITEM) and their status-history rows
 * (COTACAOITEMSTATUSHISTORICO) using SQL with positional '?' placeholders, run through the Execute
 * and Select methods that this class inherits from Repository. Each save method builds an ordered
 * parameter list whose order must match the placeholders of the statement it then picks. In Salvar
 * and SalvarHistoricoItem, an id of -1 means the record is new: the call only takes an id from
 * DralaTra and returns without writing, and a second call with that id writes the row. The read
 * methods load the items of one quotation, joined with descriptive lookups, and the newest history
 * row of one item.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.cotacao
{
    /// <summary>
    /// Repository for quotation items, used through the shared Instance property rather than new
    /// instances.
    /// </summary>
    public class CotacaoItemRepository : Repository
    {
        /// <summary>
        /// Created on the first read of Instance and reused for every later read.
        /// </summary>
        private static CotacaoItemRepository _Instance;
        public static CotacaoItemRepository Instance
        {
            get
            {
                return (_Instance == null) ? (_Instance = new CotacaoItemRepository()) : _Instance;
            }
        }

        /// <summary>
        /// Returns true in three cases: it only assigned a new id; the item has no quotation id; or
        /// exactly one row was inserted or updated. Any other affected-row count gives false.
        /// </summary>
        public bool Salvar(CotacaoItem Item)
        {
            // First step of the two-step save: the item gets its id from the COTACAOITEM sequence,
            // but nothing is written, and the caller still sees true.
            if (Item.Idcotacaoitem == -1)
            {
                Item.Idcotacaoitem = DralaTra.getInstance().getNextID("COTACAOITEM");

                return true;
            }

            // An item whose Idcotacao is still -1 is skipped without touching the table, yet true
            // is returned, so callers cannot tell this apart from a successful write.
            if (Item.Idcotacao == -1)
                return true;

            List<object> lParametrosSql = new List<object>();
            string lSql = string.Empty;
            // UPDATE is the default. Only items marked EnumTipoRegistro.Insert become an INSERT,
            // so an item in any other state is written with UPDATE even if its row does not exist
            // yet.
            DCTipoOperacao lTipoOperacao = DCTipoOperacao.UPDATE;

            if (Item.TipoRegistro == CotacaoItem.EnumTipoRegistro.Insert)
            {
                // For an insert the item id must be the first parameter, because IDCOTACAOITEM is
                // the first column of the INSERT list.
                lParametrosSql.Add(Item.Idcotacaoitem);
                lTipoOperacao = DCTipoOperacao.INSERT;
            }

            // The order of these Adds is the order of the columns in both statements below.
            // Moving, adding or removing one shifts every later value into the wrong column, so
            // change both SQL texts in step.
            lParametrosSql.Add(Item.Idcotacao);
            lParametrosSql.Add(Item.Tipoitem);
            lParametrosSql.Add(Item.Idproduto);            
            lParametrosSql.Add(Item.Idformulador);
            lParametrosSql.Add(Item.Unidademedidavenda);
            lParametrosSql.Add(Item.Idlocalentrega);
            lParametrosSql.Add(Item.Idfilialdistribuicao);
            lParametrosSql.Add(Item.Idtabeladepreco);
            lParametrosSql.Add(Item.Quantidade);
            lParametrosSql.Add(Item.Valortabela);
            lParametrosSql.Add(Item.Valorunitario);
            lParametrosSql.Add(Item.Valordesconto);
            lParametrosSql.Add(Item.Percentualdesconto);
            lParametrosSql.Add(Item.Valoralvo);
            lParametrosSql.Add(Item.Percentualalvo);
            lParametrosSql.Add(Item.Valortotal);
            lParametrosSql.Add(Item.Valorfinanceiro);
            lParametrosSql.Add(Item.Idembalagem);
            lParametrosSql.Add(Item.Descontoembalagemporton);
            lParametrosSql.Add(Item.Freteunitarioporton);
            lParametrosSql.Add(Item.Fretenegociadoporton);
            lParametrosSql.Add(Item.Idsafra);
            lParametrosSql.Add(Item.Idagente);
            lParametrosSql.Add(Item.Percentualcomissaoagente);
            lParametrosSql.Add(Item.Observacao);
            // Status is bound to the IDSTATUSCOTACAO column, which the read query returns under
            // the STATUS alias.
            lParametrosSql.Add(Item.Status);
            lParametrosSql.Add(Item.QuantidadeSaldo);
            lParametrosSql.Add(Item.DataEntrega);
            

            switch (lTipoOperacao)
            {
                case DCTipoOperacao.INSERT:


                    // 29 placeholders: the item id followed by the 28 fields added above, in the
                    // same order.
                    lSql = @"INSERT INTO COTACAOITEM (
                                   IDCOTACAOITEM,
                                   IDCOTACAO,
                                   TIPOITEM,
                                   IDPRODUTO,
                                   IDFORMULADOR,
                                   UNIDADEMEDIDAVENDA,
                                   IDLOCALENTREGA,
                                   IDFILIALDISTRIBUICAO,
                                   IDTABELADEPRECO,
                                   QUANTIDADE,
                                   VALORTABELA,
                                   VALORUNITARIO,
                                   VALORDESCONTO,
                                   PERCENTUALDESCONTO,
                                   VALORALVO,
                                   PERCENTUALALVO,
                                   VALORTOTAL,
                                   VALORFINANCEIRO,
                                   IDEMBALAGEM,
                                   DESCONTOEMBALAGEMPORTON,
                                   FRETEUNITARIOPORTON,
                                   FRETENEGOCIADOPORTON,
                                   IDSAFRA,
                                   IDAGENTE,
                                   PERCENTUALCOMISSAOAGENTE,
                                   OBSERVACAO,
                                   IDSTATUSCOTACAO,
                                   QUANTIDADESALDO,
                                   DATAENTREGA
                            )
                            VALUES (
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?
                            )";

                    break;

                case DCTipoOperacao.UPDATE:

                    // For an update the id is added after the 28 field values, so it binds to the
                    // final placeholder in the WHERE clause.
                    lParametrosSql.Add(Item.Idcotacaoitem);

                    lSql = @"UPDATE COTACAOITEM SET
                                  IDCOTACAO = ?,
                                  TIPOITEM = ?,
                                  IDPRODUTO = ?,
                                  IDFORMULADOR = ?,
                                  UNIDADEMEDIDAVENDA = ?,
                                  IDLOCALENTREGA = ?,
                                  IDFILIALDISTRIBUICAO = ?,
                                  IDTABELADEPRECO = ?,
                                  QUANTIDADE = ?,
                                  VALORTABELA = ?,
                                  VALORUNITARIO = ?,
                                  VALORDESCONTO = ?,
                                  PERCENTUALDESCONTO = ?,
                                  VALORALVO = ?,
                                  PERCENTUALALVO = ?,
                                  VALORTOTAL = ?,
                                  VALORFINANCEIRO = ?,
                                  IDEMBALAGEM = ?,
                                  DESCONTOEMBALAGEMPORTON = ?,
                                  FRETEUNITARIOPORTON = ?,
                                  FRETENEGOCIADOPORTON = ?,
                                  IDSAFRA = ?,
                                  IDAGENTE = ?,
                                  PERCENTUALCOMISSAOAGENTE = ?,
                                  OBSERVACAO = ?,
                                  IDSTATUSCOTACAO = ?, 
                                  QUANTIDADESALDO = ?,
                                  DATAENTREGA = ?
                            WHERE IDCOTACAOITEM = ?";

                    break;
            }

            // On UPDATE, an id with no matching row affects 0 rows and so makes the method return
            // false.
            return Execute(lSql, lParametrosSql, true) == 1;
        }

        /// <summary>
        /// Returns the affected-row count from Execute as it stands, so 0 means no item had this
        /// id. Only the COTACAOITEM row is deleted here.
        /// </summary>
        public int Deletar(long idCotacaoItem)
        {
            return Execute("DELETE FROM COTACAOITEM WHERE IDCOTACAOITEM = ?", new object[] { idCotacaoItem }, true);
        }

        public List<CotacaoItem> GetItens(long idCotacao)
        {
            // The LEFT JOINs keep items that have no product or no formulator; those items get a
            // null PRODUTO or CODIFICACAO. The formula join only matches rows with SELECIONADA =
            // 1, so an item repeats once for each selected formula of its formulator. The INNER
            // JOINs drop any item whose distribution branch, branch location or delivery location
            // has no matching row. IDSTATUSCOTACAO is read twice, as STATUS and STATUSANTERIOR, so
            // both values start out equal on each loaded item.
            string lSql = @"SELECT CI.IDCOTACAOITEM AS IDCOTACAOITEM,
                                  CI.IDCOTACAO AS IDCOTACAO,
                                  CI.TIPOITEM AS TIPOITEM,
                                  CI.IDPRODUTO AS IDPRODUTO,
                                  CI.IDFORMULADOR AS IDFORMULADOR,
                                  CI.UNIDADEMEDIDAVENDA AS UNIDADEMEDIDAVENDA,
                                  CI.IDLOCALENTREGA AS IDLOCALENTREGA,
                                  CI.IDFILIALDISTRIBUICAO AS IDFILIALDISTRIBUICAO,
                                  CI.IDTABELADEPRECO AS IDTABELADEPRECO,
                                  CI.QUANTIDADE AS QUANTIDADE,
                                  CI.QUANTIDADESALDO as QUANTIDADESALDO,
                                  CI.VALORTABELA AS VALORTABELA,
                                  CI.VALORUNITARIO AS VALORUNITARIO,
                                  CI.VALORDESCONTO AS VALORDESCONTO,
                                  CI.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
                                  CI.VALORALVO AS VALORALVO,
                                  CI.PERCENTUALALVO AS PERCENTUALALVO,
                                  CI.VALORTOTAL AS VALORTOTAL,
                                  CI.VALORFINANCEIRO AS VALORFINANCEIRO,
                                  CI.IDEMBALAGEM AS IDEMBALAGEM,
                                  CI.DESCONTOEMBALAGEMPORTON AS DESCONTOEMBALAGEMPORTON,
                                  CI.FRETEUNITARIOPORTON AS FRETEUNITARIOPORTON,
                                  CI.FRETENEGOCIADOPORTON AS FRETENEGOCIADOPORTON,
                                  CI.IDSAFRA AS IDSAFRA,
                                  CI.IDAGENTE AS IDAGENTE,
                                  CI.PERCENTUALCOMISSAOAGENTE AS PERCENTUALCOMISSAOAGENTE,
                                  CI.OBSERVACAO AS OBSERVACAO,
                                  PRO.DESCRICAO AS PRODUTO,
                                  FF.CODIFICACAO AS CODIFICACAO,
                                  LFIL.DESCRICAO AS FILIALDISTRIBUICAO,
                                  LENT.DESCRICAO AS LOCALENTREGA,
                                  CI.IDSTATUSCOTACAO AS STATUS,
                                  CI.IDSTATUSCOTACAO AS STATUSANTERIOR  ,
                                  CI.DATAENTREGA as DATAENTREGA                                 
                             FROM COTACAOITEM CI
                             LEFT JOIN PRODUTO PRO ON PRO.IDPRODUTO = CI.IDPRODUTO
                             LEFT JOIN FORMULADOR_FORMULA FF ON FF.IDFORMULADOR = CI.IDFORMULADOR AND FF.SELECIONADA = 1
                             INNER JOIN FILIAL FIL ON FIL.IDFILIAL = CI.IDFILIALDISTRIBUICAO
                             INNER JOIN LOCAL LFIL ON LFIL.IDLOCAL = FIL.IDLOCAL
                             INNER JOIN LOCAL LENT ON LENT.IDLOCAL = CI.IDLOCALENTREGA
                            WHERE CI.IDCOTACAO = ?";

            // The result columns carry the aliases above. An unknown idCotacao gives an empty
            // result.
            return Select<CotacaoItem>(lSql, new object[] { idCotacao }, "");

        }

        /// <summary>
        /// This method only inserts. With id -1 it only takes a new id and returns true, as Salvar
        /// does. Any other id, including 0, is inserted as given, so saving the same object twice
        /// tries to insert the same key twice.
        /// </summary>
        public bool SalvarHistoricoItem(CotacaoItemStatusHistorico itemHistorico)
        {
            if (itemHistorico.IdCotacaoItemStatusHistorico == -1)
            {
                itemHistorico.IdCotacaoItemStatusHistorico = DralaTra.getInstance().getNextID("COTACAOITEMSTATUSHISTORICO");
                return true;
            }
            List<object> lParametrosSql = new List<object>();
            lParametrosSql.Add(itemHistorico.IdCotacaoItemStatusHistorico);
            lParametrosSql.Add(itemHistorico.IdCotacaoItem);
            lParametrosSql.Add(itemHistorico.IdStatusCotacaoAnterior);
            lParametrosSql.Add(itemHistorico.IdStatusCotacaoNovo);
            // The timestamp and user come from the current context, not from the history object.
            // Whatever DataHora or user the object holds is ignored.
            lParametrosSql.Add(Contexto.Instance.DataHoraAtual);
            lParametrosSql.Add(MobileContext.Instance.getIdUsuario());
            string lSql = @"INSERT INTO COTACAOITEMSTATUSHISTORICO 
                            (IDCOTACAOITEMSTATUSHISTORICO, 
                             IDCOTACAOITEM, 
                             IDSTATUSCOTACAOANTERIOR,
                             IDSTATUSCOTACAONOVO, 
                             DATAHORA, 
                             IDUSUARIO) 
                            VALUES(?, ?, ?, ?, ?, ?)";

            // True only when exactly one row was inserted.
            return Execute(lSql, lParametrosSql, true) == 1;

        }

        /// <summary>
        /// Unlike SalvarHistoricoItem, both -1 and 0 count as new here, and a new record gets its
        /// id and is inserted in this same call. Any other id updates the existing row. True only
        /// when exactly one row is affected.
        /// </summary>
        public bool SalvarouAtualizarHistoricoItem(CotacaoItemStatusHistorico itemHistorico)
        {
            DCTipoOperacao lTipoOperacao = DCTipoOperacao.UPDATE;
            List<object> lParametrosSql = new List<object>();
            string lSql = string.Empty;
            if(itemHistorico.IdCotacaoItemStatusHistorico == -1 || itemHistorico.IdCotacaoItemStatusHistorico == 0)
            {
                lTipoOperacao = DCTipoOperacao.INSERT;
                // The new id is written back to the object, so a second call with the same object
                // takes the UPDATE path instead of inserting again.
                itemHistorico.IdCotacaoItemStatusHistorico = DralaTra.getInstance().getNextID("COTACAOITEMSTATUSHISTORICO");
                // Added before the five shared values, because it fills the first column of the
                // INSERT.
                lParametrosSql.Add(itemHistorico.IdCotacaoItemStatusHistorico);
            }
            lParametrosSql.Add(itemHistorico.IdCotacaoItem);
            lParametrosSql.Add(itemHistorico.IdStatusCotacaoAnterior);
            lParametrosSql.Add(itemHistorico.IdStatusCotacaoNovo);
            // Applies on both paths, so an update also overwrites DATAHORA and IDUSUARIO with the
            // current time and user.
            lParametrosSql.Add(Contexto.Instance.DataHoraAtual);
            lParametrosSql.Add(MobileContext.Instance.getIdUsuario());

            switch (lTipoOperacao)
            {
                case DCTipoOperacao.INSERT:

                     lSql = @"INSERT INTO COTACAOITEMSTATUSHISTORICO 
                            (IDCOTACAOITEMSTATUSHISTORICO, 
                             IDCOTACAOITEM, 
                             IDSTATUSCOTACAOANTERIOR,
                             IDSTATUSCOTACAONOVO, 
                             DATAHORA, 
                             IDUSUARIO) 
                            VALUES(?, ?, ?, ?, ?, ?)";

                    break;
                case DCTipoOperacao.UPDATE:
                    // Added after the five shared values, so it binds to the WHERE placeholder.
                    // For example, id 57 gives the parameters item, anterior, novo, time, user,
                    // 57.
                    lParametrosSql.Add(itemHistorico.IdCotacaoItemStatusHistorico);
                    lSql = @"UPDATE COTACAOITEMSTATUSHISTORICO SET
                                        IDCOTACAOITEM = ?,
                                        IDSTATUSCOTACAOANTERIOR = ?,
                                        IDSTATUSCOTACAONOVO = ?,
                                        DATAHORA = ?,
                                        IDUSUARIO = ?
                                  WHERE IDCOTACAOITEMSTATUSHISTORICO = ?";
                    break;
            }

            return Execute(lSql, lParametrosSql, true) == 1;
        }

        /// <summary>
        /// Returns null when the item has no history. Otherwise it returns the row with the latest
        /// DATAHORA; if several rows share that time, the query does not fix which one comes back.
        /// </summary>
        public CotacaoItemStatusHistorico GetLastCotacaoItemStatusHistorico(long IDCotacaoItem)
        {
            // IDSTATUSCOTACAONOVO fills both status fields, so the returned object holds the
            // latest new status as both its previous and its new status. The stored previous
            // status is not read.
            string lSql = @"SELECT C.IDCOTACAOITEMSTATUSHISTORICO,
                                    C.IDCOTACAOITEM,
                                    C.IDSTATUSCOTACAONOVO as IDSTATUSCOTACAOANTERIOR,
                                    C.IDSTATUSCOTACAONOVO,
                                    C.DATAHORA,
                                    C.IDUSUARIO
                               FROM COTACAOITEMSTATUSHISTORICO C 
                              WHERE C.IDCOTACAOITEM = ?
                              ORDER BY C.DATAHORA DESC
                              LIMIT 1";

            return Select<CotacaoItemStatusHistorico>(lSql, new object[] { IDCotacaoItem }, "").FirstOrDefault();
        }
    }
}
