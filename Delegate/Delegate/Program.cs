/*
 * A heater raises its temperature from 0 to 100 and raises BoilEvent for each value above 95,
 * which happens five times (96 to 100). Main subscribes the MakeAlert methods of two separate
 * Alarm objects and the static Display.ShowMsg. Each raise therefore prints three lines, in
 * subscription order.
 */
using System;

namespace Delegate.Delegate
{
	//热水壶
	public class Heater
    {
        private int temperature;
        //声明委托
        public delegate void BoilHandler(int param);
        //声明委托类型的事件
        public event BoilHandler BoilEvent;

        //定义Heater开始烧水的方法
        public void BoilWater()
        {
            for (int i = 0; i <= 100; i++)
            {
                temperature = i;
                if (temperature > 95)
                {
                    // The null check skips raising when nothing has subscribed; invoking a null
                    // event would throw NullReferenceException.
                    if (BoilEvent != null)
                    {
                        //如果温度大于95度，引发Boil事件
                        BoilEvent(temperature);
                    }
                }
            }
        }
    }

	//警报器
	public class Alarm
    {
        public void MakeAlert(int param)
        {
			Console.WriteLine("Alarm：嘀嘀嘀，水已经 {0} 度了：", param);
        }
    }

	//显示器
	public class Display
    {
        // 静态方法
        public static void ShowMsg(int param)
        {
			Console.WriteLine("Display：水快烧开了，当前温度：{0}度。", param);
        }
    }

	class Program
    {
        static void Main()
        {
            Heater heater = new Heater();
            Alarm alarm = new Alarm();
            //注册方法
            heater.BoilEvent += alarm.MakeAlert;
            heater.BoilEvent += (new Alarm()).MakeAlert;
            //注册静态方法
            heater.BoilEvent += Display.ShowMsg;


            heater.BoilWater();
        }
    }
}
