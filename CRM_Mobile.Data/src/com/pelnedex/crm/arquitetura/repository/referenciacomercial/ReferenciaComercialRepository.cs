/*
 * Reads and writes REFERENCIACOMERCIAL rows. Salvar asks RegraReferencias.FindReferenciaComercial
 * whether the caller-supplied Idreferenciacomercial already exists; it updates when it does and
 * otherwise inserts under that same ID, never generating one. Both statements take their values in
 * the same order, with the ID last. Excluir deletes by ID, and a single shared instance is reached
 * through Instance.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.referenciacomercial;
using com.pelnedex.crm.arquitetura.regras.referencias;

namespace com.pelnedex.crm.arquitetura.repository.referenciacomercial
{
    public class ReferenciaComercialRepository : Repository, IRepository<ReferenciaComercial>
    {
        private static ReferenciaComercialRepository _Instance;
        public static ReferenciaComercialRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ReferenciaComercialRepository();
                }
                return _Instance;
            }
        }

        public List<ReferenciaComercial> Select()
        {
            // Every row comes back, and with no ORDER BY the order is not set.
            string sql = @"SELECT R.IDREFERENCIACOMERCIAL,
                                                        R.DATAPRIMEIRACOMPRA,
                                                        R.VALORMAIORCOMPRA,
                                                        R.DATAULTIMACOMPRA,
                                                        R.VALORULTIMACOMPRA,
                                                        R.FORMAPAGAMENTO
                                                   FROM REFERENCIACOMERCIAL R";
            return Select<ReferenciaComercial>(sql);
        }

        public ReferenciaComercial GetPorID(long IDReferenciaComercial)
        {
            string sql = @"SELECT R.IDREFERENCIACOMERCIAL,
                                                        R.DATAPRIMEIRACOMPRA,
                                                        R.VALORMAIORCOMPRA,
                                                        R.DATAULTIMACOMPRA,
                                                        R.VALORULTIMACOMPRA,
                                                        R.FORMAPAGAMENTO
                                                   FROM REFERENCIACOMERCIAL R 
                                                  WHERE R.IDREFERENCIACOMERCIAL = ?";
            // FirstOrDefault gives null when no row carries this ID.
            return Select<ReferenciaComercial>(sql, IDReferenciaComercial).FirstOrDefault();
        }

        public bool Salvar(ReferenciaComercial referenciaComercial)
        {
            object[] parameters = null;
            DCTipoOperacao DCOperacao = DCTipoOperacao.INSERCAO;

            // Only Item2 of the result picks the branch: true means the row is updated, and false
            // leaves INSERCAO. The ID is never assigned here, so it must be set on the entity
            // before calling.
            if (RegraReferencias.FindReferenciaComercial(referenciaComercial.Idreferenciacomercial, false).Item2)
                DCOperacao = DCTipoOperacao.ALTERACAO;


            switch (DCOperacao)
            {
                case DCTipoOperacao.INSERCAO:
                    // The ID sits last because the INSERT lists IDREFERENCIACOMERCIAL as its final
                    // column, so this array has the same layout as the update array below.
                    // Reordering either the columns or the array would bind values to the wrong
                    // columns.
                    parameters = new object[]{
                                            referenciaComercial.Dataprimeiracompra,
                                            referenciaComercial.Valormaiorcompra,
                                            referenciaComercial.Dataultimacompra,
                                            referenciaComercial.Valorultimacompra,
                                            referenciaComercial.Formapagamento,
                                            referenciaComercial.Idreferenciacomercial};

                    // True only when Insert reports exactly one row.
                    return Insert(@"INSERT 
                                      INTO REFERENCIACOMERCIAL (DATAPRIMEIRACOMPRA, 
                                                                VALORMAIORCOMPRA, 
                                                                DATAULTIMACOMPRA, 
                                                                VALORULTIMACOMPRA, 
                                                                FORMAPAGAMENTO, 
                                                                IDREFERENCIACOMERCIAL)
                                    VALUES (?, ?, ?, ?, ?, ?)", parameters) == 1;
                case DCTipoOperacao.ALTERACAO:
                    // The five SET values fill the first placeholders and the ID fills the WHERE;
                    // an ID with no stored row changes nothing and returns false.
                    parameters = new object[]{
                                            referenciaComercial.Dataprimeiracompra,
                                            referenciaComercial.Valormaiorcompra,
                                            referenciaComercial.Dataultimacompra,
                                            referenciaComercial.Valorultimacompra,
                                            referenciaComercial.Formapagamento,
                                            referenciaComercial.Idreferenciacomercial};

                    return Execute(@"UPDATE REFERENCIACOMERCIAL 
                                        SET DATAPRIMEIRACOMPRA = ?,
                                            VALORMAIORCOMPRA = ?,
                                            DATAULTIMACOMPRA = ?,
                                            VALORULTIMACOMPRA = ?,
                                            FORMAPAGAMENTO = ?
                                      WHERE IDREFERENCIACOMERCIAL = ?", parameters) == 1;
            }

            // The switch has no default, so this return covers the remaining path.
            return false;
        }

        public bool Excluir(long ID)
        {
            // The outcome of Delete is not checked; the method reports true once the call returns.
            Delete("REFERENCIACOMERCIAL", "IDREFERENCIACOMERCIAL", ID);
            return true;
        }
    }
}
