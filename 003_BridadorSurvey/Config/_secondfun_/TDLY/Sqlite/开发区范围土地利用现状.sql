insert into KFYQXZ(座落单位代码, 地类编码, 图斑地类面积)
select 座落单位代码, 地类编码, round(sum(图斑地类面积), 2) from 开发区范围土地利用现状 group by 座落单位代码, 地类编码
