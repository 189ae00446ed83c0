/*
 * Reads, creates, updates and deletes INDICEPRODUTPASTAGEM rows through one lazily created shared
 * instance. Salvar throws NotSupportedException. New rows therefore go through
 * insertIndiceProdutPastagem and changes through updateIndiceProdutPastagem, both of which take
 * the fields one by one instead of an entity.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Linq;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.arquitetura.repository.indiceprodutpastagem
{
    public class IndiceProdutPastagemRepository : Repository, IRepository<IndiceProdutPastagem>
    {
        private static IndiceProdutPastagemRepository _Instance;
        public static IndiceProdutPastagemRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new IndiceProdutPastagemRepository();
                }
                return _Instance;
            }
        }
        /// <summary>
        /// Returns true whatever Delete does with the row. The trailing true is passed on to Delete
        /// unchanged.
        /// </summary>
        public bool Excluir(long IDIndiceProdutPastagem)
        {
            Delete("INDICEPRODUTPASTAGEM", IDIndiceProdutPastagem, true);
            return true;
        }
        public IndiceProdutPastagem GetPorID(long IDIndiceProdutPastagem)
        {
            String Query = @"SELECT IDINDICEPRODUTPASTAGEM, 
                                                         CODIGO, 
                                                         DESCRICAO, 
                                                         VALORMAXIMO  
                                                    FROM INDICEPRODUTPASTAGEM 
                                                   WHERE IDINDICEPRODUTPASTAGEM = ?";
            // Null when no row has the given ID.
            return this.Select<IndiceProdutPastagem>(Query, IDIndiceProdutPastagem).FirstOrDefault();
        }
        public bool Salvar(IndiceProdutPastagem IndiceProdutPastagem)
        {
            throw new NotSupportedException();
        }
        public List<IndiceProdutPastagem> Select()
        {
            String Query = @"SELECT IDINDICEPRODUTPASTAGEM, 
                                                         CODIGO, 
                                                         DESCRICAO, 
                                                         VALORMAXIMO  
                                                    FROM INDICEPRODUTPASTAGEM";
            // Returns every row, unordered, with the same columns as GetPorID.
            return this.Select<IndiceProdutPastagem>(Query);
        }
        public decimal? insertIndiceProdutPastagem(decimal codigo, string descricao, decimal valorMaximo)
        {
            // The new key comes from DralaTra's getNextID for this table. A zero key stops the
            // insert and yields null. Any other key is written with the row and returned, widened
            // from long to decimal.
            long ID = DralaTra.getInstance().getNextID("INDICEPRODUTPASTAGEM");
            if (ID.Equals(0))
            {
                return null;
            }

            Insert(" INSERT INTO INDICEPRODUTPASTAGEM (IDINDICEPRODUTPASTAGEM, CODIGO, DESCRICAO, VALORMAXIMO) VALUES (?,?,?,?) ",
                  new Object[] { ID, codigo, descricao, valorMaximo });
            return ID;
        }
        public void updateIndiceProdutPastagem(decimal codigo, string descricao, decimal valorMaximo, long idIndiceProdutPastagem)
        {
            // Overwrites the code, description and maximum value of the row with
            // idIndiceProdutPastagem. An unknown ID matches no row, so nothing changes.
            Execute(" UPDATE INDICEPRODUTPASTAGEM SET CODIGO = ?, DESCRICAO = ?, VALORMAXIMO = ? WHERE IDINDICEPRODUTPASTAGEM = ? ",
                   new Object[] { codigo, descricao, valorMaximo, idIndiceProdutPastagem }, true);
        }
    }
}
