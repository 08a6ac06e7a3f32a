using System.Windows;

namespace DalviTra
{
    /// <summary>
    /// The start: signs in with the server's user profile, then opens the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            HttpHelper.Post(HttpParam.GetUserInfo(), (msg, res) =>
            {
                UserInfo.User = res.GetData<UserModel>();
                new MainWindow().Show();
            }, (msg, res) =>
            {
                MessageBox.Show("登录失败:" + msg + "\n服务器地址:" + HttpParam.ServerUrl);
                Shutdown();
            }, false, true);
        }
    }
}
