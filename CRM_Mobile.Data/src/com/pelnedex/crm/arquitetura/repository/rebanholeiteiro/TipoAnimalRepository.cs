using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    /// <summary>
    /// Animal types (TIPOANIMAL) of herd inspections.
    /// </summary>
    public class TipoAnimalRepository : Repository
    {
        private static TipoAnimalRepository _Instance;
        public static TipoAnimalRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TipoAnimalRepository();
                }
                return _Instance;
            }
        }

        public List<TipoAnimal> Select()
        {
            return Select<TipoAnimal>("SELECT IDTIPOANIMAL, CODIGO, DESCRICAO FROM TIPOANIMAL ORDER BY DESCRICAO", new object[] { }) ?? new List<TipoAnimal>();
        }

        public TipoAnimal GetPorID(long IDTipoAnimal)
        {
            return Select<TipoAnimal>("SELECT IDTIPOANIMAL, CODIGO, DESCRICAO FROM TIPOANIMAL WHERE IDTIPOANIMAL = ?", new object[] { IDTipoAnimal })?.FirstOrDefault();
        }

        /// <summary>
        /// The animal type the inspection was made for.
        /// </summary>
        public TipoAnimal GetPorIDVistoriaRebanhoLeiteiro(long IDVistoriaRebanhoLeiteiro)
        {
            return Select<TipoAnimal>(@"SELECT TA.IDTIPOANIMAL, TA.CODIGO, TA.DESCRICAO
                                          FROM TIPOANIMAL TA
                                         INNER JOIN VISTORIAREBANHOLEITEIRO V ON V.IDTIPOANIMAL = TA.IDTIPOANIMAL
                                         WHERE V.IDVISTORIAREBANHOLEITEIRO = ?", new object[] { IDVistoriaRebanhoLeiteiro })?.FirstOrDefault();
        }
    }
}
