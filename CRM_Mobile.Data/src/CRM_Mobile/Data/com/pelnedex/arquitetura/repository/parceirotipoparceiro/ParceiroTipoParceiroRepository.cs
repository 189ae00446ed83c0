/*
 * Saves and deletes the link rows in PARCEIROTIPOPARCEIRO that give a partner a partner type, each
 * with start and end validity dates and a partner group. Salvar treats an ID of 0 as new, draws an
 * ID from DralaTra and inserts; any other ID updates the existing row. Excluir deletes one link by
 * its ID.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro;
using com.pelnedex.crm.arquitetura.repository;
using System;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.parceirotipoparceiro
{
    public class ParceiroTipoParceiroRepository : Repository
    {

        private static ParceiroTipoParceiroRepository _Instance;

        /// <summary>
        /// Created lazily on first access and reused afterwards.
        /// </summary>
        public static ParceiroTipoParceiroRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ParceiroTipoParceiroRepository();
                }
                return _Instance;
            }
        }

        public Boolean Salvar(ParceiroTipoParceiro ParceiroTipoParceiro)
        {
            global::com.pelnedex.crm.utils.enuns.DCTipoOperacao DCTipoOperacao = global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Update;

            if (ParceiroTipoParceiro.IDParceiroTipoParceiro == 0)
            {
                // The new ID is stored back on the object, so the caller can use it for later
                // updates or for Excluir.
                ParceiroTipoParceiro.IDParceiroTipoParceiro = Convert.ToInt64(global::com.pelnedex.crm.arquitetura.cm.geral.DralaTra.getInstance().getNextID("PARCEIROTIPOPARCEIRO"));
                DCTipoOperacao = global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert;
            }

            object[] param;

            switch (DCTipoOperacao)
            {
                case global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert:
                    // Values line up with the INSERT column list; the sixth is null, so CHAVEERP
                    // starts empty for links created here.
                    param = new object[]{ ParceiroTipoParceiro.IDParceiro, ParceiroTipoParceiro.IDTipoParceiro,ParceiroTipoParceiro.IDParceiroTipoParceiro,
                                          ParceiroTipoParceiro.DataInicioVigencia, ParceiroTipoParceiro.DataFimVigencia,null,ParceiroTipoParceiro.IDGrupoParceiro };

                    Insert(@"INSERT INTO PARCEIROTIPOPARCEIRO
                                    (IDPARCEIRO, IDTIPOPARCEIRO, IDPARCEIROTIPOPARCEIRO, DATAINICIOVIGENCIA, DATAFIMVIGENCIA, CHAVEERP, IDGRUPOPARCEIRO)
                                    VALUES( ?, ?, ?, ?, ?, ?, ?)", param, true, true);
                    break;

                case global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Update:
                    // The update rewrites partner, type, dates and group but leaves CHAVEERP
                    // untouched; the row ID comes last for the WHERE clause.
                    param = new object[]{ ParceiroTipoParceiro.IDParceiro, ParceiroTipoParceiro.IDTipoParceiro,
                                          ParceiroTipoParceiro.DataInicioVigencia, ParceiroTipoParceiro.DataFimVigencia,
                                          ParceiroTipoParceiro.IDGrupoParceiro,  ParceiroTipoParceiro.IDParceiroTipoParceiro };

                    Execute(@"UPDATE PARCEIROTIPOPARCEIRO SET 
                                    IDPARCEIRO = ?,
                                    IDTIPOPARCEIRO = ?,
                                    DATAINICIOVIGENCIA = ?,
                                    DATAFIMVIGENCIA = ?,
                                    IDGRUPOPARCEIRO  = ?
                                    WHERE IDPARCEIROTIPOPARCEIRO = ?", param, true);
                    break;

            }

            // Insert and Execute results are not checked, so the method returns true on every path
            // that completes.
            return true;
        }

        public void Excluir(Int64 IDParceiroTipoParceiro)
        {
            object[] param = new object[] { IDParceiroTipoParceiro };

            Execute(@"DELETE FROM PARCEIROTIPOPARCEIRO WHERE IDPARCEIROTIPOPARCEIRO = ?", param, true);
        }

    }
}
