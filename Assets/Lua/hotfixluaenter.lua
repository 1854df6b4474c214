-- 热更入口
print("hotfixluaenter run")
