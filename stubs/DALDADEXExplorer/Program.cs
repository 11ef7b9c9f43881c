// Stand-in do programa do serviço DALDADEXExplorer que o MelmeVo instala: só fica rodando até ser parado.
using System.Threading;

namespace DALDADEXExplorer
{
    static class Program
    {
        static void Main()
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
