/*
 * Stores and reads links between a partner and its suppliers in the PARCEIROFORNECEDOR table
 * through the Repository base helpers Insert, Delete and Select. Salvar chooses the operation from
 * the entity's ID: when it is zero, it takes a fresh ID from DralaTra.getInstance().getNextID and
 * writes it onto the object before inserting. findFornecedoresParceiro returns a partner's links
 * joined with supplier, supplier type, product class and SAFRA descriptions, sorted by supplier
 * description. A single shared instance is reached through Instance.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.parceirofornecedor;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.parceirofornecedor
{
    public class ParceiroFornecedorRepository : Repository, IRepository<ParceiroFornecedor>
    {
        private static ParceiroFornecedorRepository _Instance;
        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public static ParceiroFornecedorRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ParceiroFornecedorRepository();
                }
                return _Instance;
            }
        }
        
        public ParceiroFornecedor GetPorID(long ID)
        {
            throw new NotImplementedException();
        }

        public List<ParceiroFornecedor> Select()
        {
            throw new NotImplementedException();
        }

        public bool Salvar(ParceiroFornecedor ParceiroFornecedor)
        {
            DCTipoOperacao DCOperacao = DCTipoOperacao.ALTERACAO;

            // An ID of zero marks an entity not yet stored; any other value leaves the operation
            // as ALTERACAO.
            if (ParceiroFornecedor.IDParceiroFornecedor == 0)
            {
                // The new ID is assigned to the caller's object before the insert runs, so the
                // object keeps it even if the insert affects no row.
                ParceiroFornecedor.IDParceiroFornecedor = DralaTra.getInstance().getNextID("PARCEIROFORNECEDOR");
                DCOperacao = DCTipoOperacao.INSERCAO;
            }

            switch (DCOperacao)
            {
                case DCTipoOperacao.INSERCAO:
                    // Values bind to the ? placeholders by position, so the array must keep the
                    // same order as the column list; the result is true only when exactly one row
                    // was inserted.
                    return Insert(@"INSERT 
                                      INTO PARCEIROFORNECEDOR (IDPARCEIROFORNECEDOR, 
                                                               IDFORNECEDOR, 
                                                               IDPARCEIRO, 
                                                               IDCLASSEDEPRODUTO, 
                                                               PERCENTUALPARTICIPACAO, 
                                                               DATAINICIOVIGENCIA, 
                                                               DATAFIMVIGENCIA,
                                                               IDTIPOFORNECEDOR,
                                                               IDSAFRA)
                                    VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)",
                                        new object[]{
                                        ParceiroFornecedor.IDParceiroFornecedor,
                                        ParceiroFornecedor.IDFornecedor,
                                        ParceiroFornecedor.IDParceiro, 
                                        ParceiroFornecedor.IDClasseDeProduto,
                                        ParceiroFornecedor.PercentualParticipacao,
                                        ParceiroFornecedor.DataInicioVigencia, 
                                        ParceiroFornecedor.DataFimVigencia,
                                        ParceiroFornecedor.IDTipoFornecedor,
                                        ParceiroFornecedor.IDSafra}) == 1;
                case DCTipoOperacao.ALTERACAO:
                    throw new NotImplementedException();
            }

            // The switch has no default branch, so this return gives the method a value on every
            // path.
            return false;
        }

        public bool Excluir(long ID)
        {
            // The result of Delete is not consulted; the method reports true once the call
            // returns.
            Delete("PARCEIROFORNECEDOR", "IDPARCEIROFORNECEDOR", ID);
            return true;
        }


        public List<ParceiroFornecedor> findFornecedoresParceiro(long idParceiro)
        {
            // The INNER JOIN drops links whose supplier row is missing, while the LEFT JOINs keep
            // links with no type, class or SAFRA match and leave those columns null. The type
            // comes from the link's own IDTIPOFORNECEDOR and falls back to the supplier's when
            // that is null: a link with a null type and a supplier of type 3 shows type 3.
            string sql = @"SELECT PF.IDPARCEIROFORNECEDOR, 
                                                       PF.IDFORNECEDOR, 
                                                       TF.IDTIPOFORNECEDOR,
                                                       TF.DESCRICAO AS TIPOFORNECEDOR,
                                                       F.DESCRICAO,
                                                       F.CODIGO,
                                                       PF.IDCLASSEDEPRODUTO,
                                                       CP.DESCRICAO AS CLASSEDEPRODUTO,
                                                       PF.PERCENTUALPARTICIPACAO,
                                                       PF.DATAINICIOVIGENCIA,
                                                       PF.DATAFIMVIGENCIA,
                                                       S.IDSAFRA,
                                                       S.DESCRICAO AS SAFRA
                                                  FROM PARCEIROFORNECEDOR PF
                                                 INNER JOIN FORNECEDOR F ON PF.IDFORNECEDOR = F.IDFORNECEDOR
                                                  LEFT JOIN TIPOFORNECEDOR TF ON TF.IDTIPOFORNECEDOR = COALESCE(PF.IDTIPOFORNECEDOR, F.IDTIPOFORNECEDOR)
                                                  LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PF.IDCLASSEDEPRODUTO
                                                  LEFT JOIN SAFRA S ON S.IDSAFRA = PF.IDSAFRA
                                                 WHERE PF.IDPARCEIRO = ?
                                                 ORDER BY F.DESCRICAO";
            return Select<ParceiroFornecedor>(sql, idParceiro);
        }
    }
}
