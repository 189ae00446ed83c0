using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.obra;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.obra
{
    /// <summary>
    /// Files attached to a construction work (OBRAANEXO).
    /// </summary>
    public class ObraAnexoRepository : Repository
    {
        private static ObraAnexoRepository _Instance;
        public static ObraAnexoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ObraAnexoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// An id of -1 marks a new attachment: it gets the next id of OBRAANEXO, kept on the object.
        /// True only when exactly one row was written.
        /// </summary>
        public bool Salvar(ObraAnexo obraAnexo)
        {
            if (obraAnexo.idObraAnexo == -1)
            {
                obraAnexo.idObraAnexo = DralaTra.getInstance().getNextID("OBRAANEXO");
                return Insert(@"INSERT INTO OBRAANEXO (IDOBRAANEXO, IDOBRA, ANEXO, NOME, DATACADASTRO, OBSERVACAO)
                                VALUES (?, ?, ?, ?, ?, ?)",
                              new object[] { obraAnexo.idObraAnexo, obraAnexo.idObra, obraAnexo.anexo, obraAnexo.nome, obraAnexo.dataCadastro, obraAnexo.observacao }) == 1;
            }

            return Execute(@"UPDATE OBRAANEXO SET IDOBRA = ?, ANEXO = ?, NOME = ?, OBSERVACAO = ? WHERE IDOBRAANEXO = ?",
                           new object[] { obraAnexo.idObra, obraAnexo.anexo, obraAnexo.nome, obraAnexo.observacao, obraAnexo.idObraAnexo }) == 1;
        }

        public bool Excluir(long idObraAnexo)
        {
            return Delete("OBRAANEXO", "IDOBRAANEXO", idObraAnexo);
        }

        /// <summary>
        /// One page of the work's attachments, newest first: quantidade rows after the first inicio.
        /// </summary>
        public async Task<List<ObraAnexo>> GetObraAnexos(long idObra, int inicio, int quantidade)
        {
            return await SelectAsync<ObraAnexo>(@"SELECT IDOBRAANEXO, IDOBRA, ANEXO, NOME, DATACADASTRO, OBSERVACAO
                                                    FROM OBRAANEXO
                                                   WHERE IDOBRA = ?
                                                   ORDER BY DATACADASTRO DESC, IDOBRAANEXO DESC
                                                   LIMIT ?, ?", new object[] { idObra, inicio, quantidade }) ?? new List<ObraAnexo>();
        }

        /// <summary>
        /// Null when no attachment has this id.
        /// </summary>
        public async Task<ObraAnexo> GetObraAnexo(long idObraAnexo)
        {
            return (await SelectAsync<ObraAnexo>(@"SELECT IDOBRAANEXO, IDOBRA, ANEXO, NOME, DATACADASTRO, OBSERVACAO
                                                     FROM OBRAANEXO
                                                    WHERE IDOBRAANEXO = ?", new object[] { idObraAnexo }))?.FirstOrDefault();
        }
    }
}
