namespace com.pelnedex.crm.domain.usuario
{
    public class UsuarioMultiSelecao
    {
    }
}
