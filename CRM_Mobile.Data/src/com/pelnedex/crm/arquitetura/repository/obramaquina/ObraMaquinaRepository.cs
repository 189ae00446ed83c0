using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.obramaquina;

namespace com.pelnedex.crm.arquitetura.repository.obramaquina
{
    /// <summary>
    /// The machine classes planned for a construction work and their hours (OBRAMAQUINAS).
    /// </summary>
    public class ObraMaquinaRepository : Repository
    {
        private static ObraMaquinaRepository _Instance;
        public static ObraMaquinaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ObraMaquinaRepository();
                }
                return _Instance;
            }
        }

        private const string SQL_OBRAMAQUINA = @"SELECT OM.IDOBRAMAQUINAS, OM.IDOBRA, OM.IDCLASSEDEPRODUTO, OM.QUANTIDADEHORAS, C.DESCRICAO AS CLASSEDEPRODUTO
                                                   FROM OBRAMAQUINAS OM
                                                   LEFT JOIN CLASSEDEPRODUTO C ON C.IDCLASSEDEPRODUTO = OM.IDCLASSEDEPRODUTO ";

        public async Task<ObraMaquina> GetObraMaquina(long idObraMaquina)
        {
            return (await SelectAsync<ObraMaquina>(SQL_OBRAMAQUINA + " WHERE OM.IDOBRAMAQUINAS = ?", new object[] { idObraMaquina }))?.FirstOrDefault();
        }

        /// <summary>
        /// One page of the work's machine rows, by class name.
        /// </summary>
        public async Task<List<ObraMaquina>> GetObraMaquinas(long idObra, int startRowIndex = 0, int maximumRows = 50)
        {
            return await SelectAsync<ObraMaquina>(SQL_OBRAMAQUINA + " WHERE OM.IDOBRA = ? ORDER BY C.DESCRICAO LIMIT ?, ?",
                                                  new object[] { idObra, startRowIndex, maximumRows }) ?? new List<ObraMaquina>();
        }

        /// <summary>
        /// Inserts the row when it has no id yet (-1 or 0) and updates it otherwise.
        /// </summary>
        public bool Salvar(ObraMaquina obraMaquina)
        {
            if (obraMaquina.idObraMaquina <= 0)
            {
                obraMaquina.idObraMaquina = DralaTra.getInstance().getNextID("OBRAMAQUINAS");
                return Insert("INSERT INTO OBRAMAQUINAS (IDOBRAMAQUINAS, IDOBRA, IDCLASSEDEPRODUTO, QUANTIDADEHORAS) VALUES (?, ?, ?, ?)",
                              new object[] { obraMaquina.idObraMaquina, obraMaquina.idObra, obraMaquina.idClasseDeProduto, obraMaquina.quantidadeHoras }) == 1;
            }
            return Execute("UPDATE OBRAMAQUINAS SET IDOBRA = ?, IDCLASSEDEPRODUTO = ?, QUANTIDADEHORAS = ? WHERE IDOBRAMAQUINAS = ?",
                           new object[] { obraMaquina.idObra, obraMaquina.idClasseDeProduto, obraMaquina.quantidadeHoras, obraMaquina.idObraMaquina }) == 1;
        }

        public bool Excluir(long idObraMaquina)
        {
            return Delete("OBRAMAQUINAS", idObraMaquina) == 1;
        }
    }
}
