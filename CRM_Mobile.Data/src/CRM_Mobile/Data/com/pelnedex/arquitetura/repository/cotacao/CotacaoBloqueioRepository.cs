/*
 * Writes quote-block records to the COTACAOBLOQUEIO table through the shared Repository base.
 * Salvar treats an ID of -1 as a new record: it fetches a fresh ID, builds an INSERT, and
 * otherwise builds an UPDATE. Both statements are filled from a single ordered parameter list.
 * Callers reach the repository through the lazily created Instance property.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao;
using com.pelnedex.crm.utils.enuns;
using System.Collections.Generic;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.cotacao
{
    public class CotacaoBloqueioRepository : Repository
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first read of Instance creates the
        /// single repository object.
        /// </summary>
        private static CotacaoBloqueioRepository _Instance;
        public static CotacaoBloqueioRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new CotacaoBloqueioRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns true only when Execute reports exactly one affected row. On insert, the new ID
        /// is written back into the passed entity, so the caller can read it after the call.
        /// </summary>
        public bool Salvar(CotacaoBloqueio CotacaoBloqueio)
        {
            List<object> lstParams = new List<object>();
            string sql = string.Empty;

            DCTipoOperacao tipoOperacao = DCTipoOperacao.Update;

            // -1 marks an unsaved block. In that case the ID goes first in the list to match the
            // first INSERT column. For an update it is appended last instead, to fill the WHERE
            // clause.
            if (CotacaoBloqueio.IDCotacaoBloqueio == -1)
            {
                CotacaoBloqueio.IDCotacaoBloqueio = DralaTra.getInstance().getNextID("COTACAOBLOQUEIO");

                lstParams.Add(CotacaoBloqueio.IDCotacaoBloqueio);
                tipoOperacao = DCTipoOperacao.Insert;
            }

            lstParams.Add(CotacaoBloqueio.IDCotacao);
            lstParams.Add(CotacaoBloqueio.IDCotacaoItem);
            lstParams.Add(CotacaoBloqueio.IDMotivoBloqueioCotacao);
            lstParams.Add(CotacaoBloqueio.IDEtapaProcesso);

            // The block timestamp comes from Contexto.Instance.DataHoraAtual, not from the entity.
            // Every save, updates included, therefore writes the current context time into
            // DATAHORABLOQUEIO.
            lstParams.Add(Contexto.Instance.DataHoraAtual);
            lstParams.Add(CotacaoBloqueio.Situacao);
            lstParams.Add(CotacaoBloqueio.IDUsuarioAprovacao);
            lstParams.Add(CotacaoBloqueio.DataHoraAprovacao);
            lstParams.Add(CotacaoBloqueio.Observacao);


            // By this point the insert list holds 10 values, matching the 10 placeholders below.
            // The update list gets its 10th value (the ID) appended in the Update case.
            switch (tipoOperacao)
            {
                case DCTipoOperacao.Insert:
                    sql = @"INSERT INTO COTACAOBLOQUEIO ( IDCOTACAOBLOQUEIO, IDCOTACAO, IDCOTACAOITEM, IDMOTIVOBLOQUEIOCOTACAO,IDETAPAPROCESSO, DATAHORABLOQUEIO, SITUACAO, IDUSUARIOAPROVACAO, DATAHORAAPROVACAO, OBSERVACAO)
                                                          VALUES (?, ?, ?, ?, ?, ?, ?, ? , ?, ?)";
                    break;

                case DCTipoOperacao.Update:
                    lstParams.Add(CotacaoBloqueio.IDCotacaoBloqueio);
                    sql = @"UPDATE COTACAOBLOQUEIO SET
                                        IDCOTACAO = ? ,
                                        IDCOTACAOITEM = ? ,
                                        IDMOTIVOBLOQUEIOCOTACAO = ? ,
                                        IDETAPAPROCESSO = ? ,
                                        DATAHORABLOQUEIO = ? ,
                                        SITUACAO = @SITUACAO,
                                        IDUSUARIOAPROVACAO = ? ,
                                        DATAHORAAPROVACAO = ? ,
                                        OBSERVACAO = ?
                                  WHERE IDCOTACAOBLOQUEIO = @IDCOTACAOBLOQUEIO";
                    break;
            }


            // A count other than 1, including 0 when no row matched, makes Salvar return false.
            return base.Execute(sql, lstParams, true) == 1;
        }

    }
}
