/*
 * Reads the current business group's holidays from FERIADO, either as the holiday dates for one
 * branch or as a yes/no check for one day. A row with no IDFILIAL applies to the whole group, and
 * a row with no ANO recurs every year. The group comes from MobileContext, so both queries depend
 * on that context being set. The repository is one lazily created shared instance, and its
 * IRepository members throw NotSupportedException.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.feriado;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.feriado
{
    public class FeriadoRepository : Repository, IRepository<Feriado>
    {
        private static FeriadoRepository instance;
        public static FeriadoRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FeriadoRepository();
                }
                return instance;
            }
        }

        public bool Excluir(long ID)
        {
            throw new NotSupportedException();
        }

        public Feriado GetPorID(long ID)
        {
            throw new NotSupportedException();
        }

        public bool Salvar(Feriado entity)
        {
            throw new NotSupportedException();
        }

        public List<Feriado> Select()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns one date for each holiday that is either group-wide or belongs to IDFilial.
        /// Yearly holidays get the current year.
        /// </summary>
        public List<DateTime> getFeriadosPorFilial(Int64 IDFilial)
        {
            List<Object> parametros = new List<object>();
            parametros.Add(MobileContext.Instance.getIdGrupoEmpresarial());
            parametros.Add(IDFilial);

            // DATAFERIADO is built as a YYYY-MM-DD string by left-padding each part and keeping
            // its last digits. MES 5 becomes '005' and then '05', DIA 1 becomes '01', and a null
            // ANO is replaced by the current year from STRFTIME.
            List<Feriado> Resultados = Select<Feriado>(@"SELECT IDFERIADO,
                                                              IDGRUPOEMPRESARIAL,
                                                              IDFILIAL,
                                                              DESCRICAO,
                                                              DIA,
                                                              MES,
                                                              ANO,
                                                              DATE(SUBSTR('0000' || COALESCE(ANO, STRFTIME('%Y','NOW')), -4, 4) || '-' || SUBSTR('00' || MES, -2, 2) || '-' || SUBSTR('00' || DIA, -2, 2)) DATAFERIADO
                                                         FROM FERIADO 
                                                        WHERE IDGRUPOEMPRESARIAL = ?
                                                          AND (IDFILIAL IS NULL OR IDFILIAL = ?)", parametros.ToArray());
            List<DateTime> retorno = new List<DateTime>();
            foreach (Feriado item in Resultados)
            {
                // Rows whose Data has no value are left out rather than failing the whole list.
                if (item.Data.HasValue)
                {
                    retorno.Add(item.Data.Value);
                }
            }
            return retorno;
        }

        /// <summary>
        /// True when any holiday of the group falls on the day and month of Data, either in that
        /// year or as a yearly holiday. The query has no IDFILIAL filter, so a holiday of any
        /// branch in the group matches.
        /// </summary>
        public bool IsFeriado(DateTime Data)
        {
            return Select<Feriado>(@"SELECT DIA, 
                                                 MES, 
                                                 ANO
                                            FROM FERIADO 
                                           WHERE IDGRUPOEMPRESARIAL = ?
                                             AND DIA = ?
                                             AND MES = ?
                                             AND (ANO = ? OR ANO IS NULL)", new Object[] { MobileContext.Instance.getIdGrupoEmpresarial(), Data.Day, Data.Month, Data.Year }).FirstOrDefault() != null;
        }
    }
}
