/*
 * Saves, soft-deletes and looks up machine images, either through the repository or, when
 * emMemoria is true, directly in the image lists of the machines held by RegraParceiro.parceiro.
 * In memory, changes are only flagged on the image (novo, alterado, excluido) and, for saves, on
 * its parent machine. Each method returns a tuple whose bool reports success and whose string
 * carries an error or not-found message. Every in-memory path finds the parent machine by
 * idMaquina with FirstOrDefault, so an unknown machine throws, and the catch turns that into a
 * failed result.
 */
using System;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.maquinaimagem;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.domain.maquinaimagem;

namespace com.pelnedex.crm.arquitetura.regras.maquinaimagem
{
    public class RegraMaquinaImagem
    {
        /// <summary>
        /// Shared singleton repository, used only by the paths where emMemoria is false.
        /// </summary>
        private static MaquinaImagemRepository maquinaImagemDAO = MaquinaImagemRepository.Instance;

        /// <summary>
        /// Any exception yields (false, null), with no message and no logging, unlike Excluir and
        /// FindMaquinaImagem.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(MaquinaImagem maquinaImagem, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    maquinaImagemDAO.Salvar(maquinaImagem);
                }
                else
                {
                    // This is captured before the id is assigned below. After that the id is
                    // non-zero, and the reference suffix at the end could no longer tell a new
                    // image from an existing one.
                    bool novaImagem = maquinaImagem.idMaquinaImagem == 0;
                    if (maquinaImagem.idMaquinaImagem == 0)
                    {
                        // An id of 0 marks an image not yet stored, so it takes the next id from
                        // the sequence keyed "MAQUINAIMAGEM".
                        maquinaImagem.idMaquinaImagem = DralaTra.getInstance().getNextID("MAQUINAIMAGEM");
                        maquinaImagem.novo = true;

                        // A machine with no images yet has a null list, so a new list is created
                        // holding this image.
                        if (RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == maquinaImagem.idMaquina).FirstOrDefault().listImagensMaquina == null)
                        {
                            RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == maquinaImagem.idMaquina).FirstOrDefault().listImagensMaquina = new System.Collections.Generic.List<MaquinaImagem> { maquinaImagem };
                        }
                        else
                        {
                            RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == maquinaImagem.idMaquina).FirstOrDefault().listImagensMaquina.Add(maquinaImagem);
                        }
                    }
                    else
                    {
                        maquinaImagem.alterado = true;
                        // Replaces the stored entry that has the same id. If no entry matches,
                        // Remove gets null and removes nothing, so the image is simply added. The
                        // list is then rebuilt sorted by id, so the replacement returns to its
                        // place: for ids 3, 5, 8, updating 5 gives 3, 8, 5 and then 3, 5, 8.
                        RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == maquinaImagem.idMaquina).FirstOrDefault().listImagensMaquina.Remove(RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == maquinaImagem.idMaquina).FirstOrDefault().listImagensMaquina.Where(s => s.idMaquinaImagem == maquinaImagem.idMaquinaImagem).FirstOrDefault());
                        RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == maquinaImagem.idMaquina).FirstOrDefault().listImagensMaquina.Add(maquinaImagem);
                        RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == maquinaImagem.idMaquina).FirstOrDefault().listImagensMaquina = RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == maquinaImagem.idMaquina).FirstOrDefault().listImagensMaquina.OrderBy(s => s.idMaquinaImagem).ToList();
                    }
                    // Flags the parent machine as changed, for both new and updated images.
                    RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == maquinaImagem.idMaquina).FirstOrDefault().alterado = true;
                    // Runs after the id is set, so a new photo's reference gets its freshly
                    // assigned id; it appends only when the id was just assigned.
                    if (novaImagem)
                        maquinaImagem.imagemReferencia = string.Format("{0}/is_{1}", maquinaImagem.imagemReferencia, maquinaImagem.idMaquinaImagem);
                }
            }
            catch
            {
                return new Tuple<bool, string>(false, null);
            }
            return new Tuple<bool, string>(true, null);
        }

        public static Tuple<bool, string> Excluir(long idMaquinaImagem, long idMaquina, bool emMemoria = false)
        {
            var msg = "Registro não encontrado";
            var ok = false;
            try
            {
                if (!emMemoria)
                {
                    ok = maquinaImagemDAO.Excluir(idMaquinaImagem);
                }
                else
                {
                    // Soft delete: the image stays in the list, flagged excluido, with its image
                    // data cleared. If no image matches, ok stays false and the method returns
                    // "Registro não encontrado".
                    var entidade = RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == idMaquina).FirstOrDefault().listImagensMaquina.Where(c => c.idMaquinaImagem == idMaquinaImagem).FirstOrDefault();

                    if (entidade != null)
                    {
                        ok = (entidade != null);

                        if (ok)
                        {
                            entidade.excluido = true;
                            entidade.imagem = null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is reported through DCUtils.EnviaInsights, and its message is
                // returned to the caller.
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }
            return new Tuple<bool, string>(ok, ok ? null : msg);
        }

        public static Tuple<MaquinaImagem, bool, string> FindMaquinaImagem(long idMaquinaImagem, long idMaquina, bool emMemoria = false)
        {
            string msg = "Registro não encontrado";
            MaquinaImagem maquinaImagem = null;
            try
            {
                if (!emMemoria)
                {
                    maquinaImagem = maquinaImagemDAO.GetPorID(idMaquinaImagem);
                }
                else
                {
                    maquinaImagem = RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == idMaquina).FirstOrDefault().listImagensMaquina.Where(s => s.idMaquinaImagem == idMaquinaImagem).FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método FindMaquinaImagem");
                return new Tuple<MaquinaImagem, bool, string>(maquinaImagem, false, e.Message);
            }
            // Success is derived from the result being non-null, so a missing image gives (null,
            // false, "Registro não encontrado").
            return new Tuple<MaquinaImagem, bool, string>(maquinaImagem, maquinaImagem != null, maquinaImagem != null ? null : msg);
        }
    }
}
