/*
 * Lists the questions that belong to one post-sale questionnaire, in their ORDEM sequence. The
 * rows are read from ITEMQUESTIONARIOPOSVENDA through the Repository base, and the repository is
 * reached through the lazily created Instance property.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.itemquestionarioposvenda;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.itemquestionarioposvenda
{
    public class ItemQuestionarioPosVendaRepository : Repository
    {
        private static ItemQuestionarioPosVendaRepository _Instance;
        public static ItemQuestionarioPosVendaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ItemQuestionarioPosVendaRepository();
                }
                return _Instance;
            }
        }

        public List<ItemQuestionarioPosVenda> GetItensQuestionarioPosVenda(long IDQuestionarioPosVenda)
        {
            // The $ interpolation inserts the ID before String.Format runs, so Format receives a
            // string with no placeholders. Since the ID is a number, no braces remain for Format
            // to reject. DESCRICAO is aliased, so the result column is named
            // ITEMQUESTIONARIOPOSVENDADESCRICAO.
            string sql = String.Format($@"SELECT IDITEMQUESTIONARIOPOSVENDA,
                                   DESCRICAO AS ITEMQUESTIONARIOPOSVENDADESCRICAO,
                                   OBRIGATORIO,
                                   IDQUESTIONARIOPOSVENDA,
                                   ORDEM,
                                   TIPO 
                              FROM ITEMQUESTIONARIOPOSVENDA
                              WHERE IDQUESTIONARIOPOSVENDA = {IDQuestionarioPosVenda}
                              ORDER BY ORDEM");

            return base.Select<ItemQuestionarioPosVenda>(sql);
        }

    }
}
