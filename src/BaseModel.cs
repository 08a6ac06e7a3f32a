using GalaSoft.MvvmLight;

namespace DalviTra
{
    /// <summary>
    /// 可绑定模型基类
    /// </summary>
    public class BaseModel : ObservableObject
    {
    }
}
