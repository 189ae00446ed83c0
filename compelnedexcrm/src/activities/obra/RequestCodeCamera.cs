using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.obra
{
    /// <summary>
    /// Request codes the attachment list receives back from the picture pickers: the gallery
    /// (DroidUtils.SelecionarImagem) and the camera (DroidUtils.CapturarImagem).
    /// </summary>
    public enum RequestCodeCamera
    {
        REQUEST_CODE_GALLERY_IMAGE = DroidUtils.REQUEST_SELECIONAR_IMAGEM,
        REQUEST_CODE_CAMERA_IMAGE = DroidUtils.REQUEST_CAPTURAR_IMAGEM
    }
}
