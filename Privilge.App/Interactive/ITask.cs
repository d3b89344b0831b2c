namespace Privilge.App.Interactive
{
    public interface ITask
    {
        void Execute(string application, string execute_from, string para1, string para2, string para3);
    }
}
