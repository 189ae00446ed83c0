/*
 * Reads rows of CONTROLESANITARIOFILIAL, which link a sanitary control to a branch for a validity
 * period, through one shared repository instance. The single query returns the links in force
 * today for a given control and branch, with the control and branch descriptions joined in.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.controlesanitario;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.controlesanitario
{
    public partial class ControleSanitarioFilialRepository : Repository<ControleSanitarioFilial>, IRepository<ControleSanitarioFilial>
    {
        /// <summary>
        /// Starts null and is created on the first read of Instance. Every later read returns that
        /// same object.
        /// </summary>
        private static ControleSanitarioFilialRepository _Instance = null;

        public static ControleSanitarioFilialRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance =
                        new ControleSanitarioFilialRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns a list because several links for the same pair can overlap today. It is empty
        /// when none match. A link counts when today is between DATAINICIOVIGENCIA and
        /// DATAFIMVIGENCIA. A NULL end is replaced by CURRENT_DATE, so a link that started in the
        /// past with no end date stays in force. Links of controls whose ATIVO is not 1 are left
        /// out. So are links whose branch has no FILIAL row or no LOCAL row, because all three
        /// joins are inner joins.
        /// </summary>
        public List<ControleSanitarioFilial> GetPorIDControleSanitarioEIDFilial(Int64 IDControleSanitario, Int64 IDFilial)
        {
            return Select<ControleSanitarioFilial>(@"SELECT CSF.IDCONTROLESANITARIOFILIAL AS IDCONTROLESANITARIOFILIAL,
                                                            CSF.IDCONTROLESANITARIO AS IDCONTROLESANITARIO, 
                                                            CS.DESCRICAO AS CONTROLESANITARIO_DESCRICAO, 
                                                            CSF.IDFILIAL AS IDFILIAL,
                                                            LF.DESCRICAO AS FILIAL_DESCRICAO,
                                                            CSF.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA, 
                                                            CSF.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                                            CSF.DATACADASTRO AS DATACADASTRO
                                                       FROM CONTROLESANITARIOFILIAL CSF
                                                      INNER JOIN CONTROLESANITARIO CS ON CS.IDCONTROLESANITARIO = CSF.IDCONTROLESANITARIO
                                                                                     AND CS.ATIVO = 1
                                                      INNER JOIN FILIAL F ON F.IDFILIAL = CSF.IDFILIAL
                                                      INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                                                      WHERE CSF.IDCONTROLESANITARIO = ?
                                                        AND CSF.IDFILIAL = ? 
                                                        AND CURRENT_DATE BETWEEN CSF.DATAINICIOVIGENCIA AND COALESCE(CSF.DATAFIMVIGENCIA, CURRENT_DATE)",
                new Object[] { IDControleSanitario, IDFilial });
        }
    }
}
